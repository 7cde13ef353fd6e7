/*
 * Scatters grass and flower props at random positions on y = 0 inside a tracked rectangle. The
 * rectangle starts at x -40..10 and z -10..40, and createNewGrass spawns a few props in a newly
 * added strip before shifting the rectangle.
 */
using UnityEngine;

public class EnvironmentGeneration : MonoBehaviour {
	public GameObject grassSingle;
	public GameObject grassMultipe;
	public GameObject flowerSingle;
	private float originXmin;
	private float originXmax;
	private float originZmin;
	private float originZmax;
	// Use this for initialization
	void Start () {
		originXmin = -40;
		originXmax = 10;
		originZmin = -10;
		originZmax = 40;
		createOriginGrass();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void createOriginGrass(){
		for(int i=0;i<10;i++){
			// Ten single grass, ten multiple grass and five flowers in total, each with a random y
			// rotation component.
			Instantiate(grassSingle, new Vector3(Random.Range(originXmin, originXmax), 0f, Random.Range(originZmin, originZmax)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
			Instantiate(grassMultipe, new Vector3(Random.Range(originXmin, originXmax), 0f, Random.Range(originZmin, originZmax)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
		}
		for(int i=0;i<5;i++){
			Instantiate(flowerSingle, new Vector3(Random.Range(originXmin, originXmax), 0f, Random.Range(originZmin, originZmax)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
		}
	}

	public void createNewGrass(float x, float z){
		Debug.Log("createNewGrass "+x+" "+z);
		float fromZ;
		float toZ;
		// A nonzero z fills the strip past originZmax. For example, z = 10 gives z 40..50, across
		// the full x range.
		if(z!=0){
			fromZ = originZmax;
			toZ = originZmax + z;
		}else{
			fromZ = originZmin;
			toZ = originZmax;
		}
		float fromX;
		float toX;
		// A nonzero x fills the strip beyond originXmin. For example, x = -10 gives x -50..-40.
		if(x!=0){
			fromX = originXmin;
			toX = originXmin + x;
		}else{
			fromX = originXmax;
			toX = originXmin;
		}
		for(int i=0;i<2;i++){
			Instantiate(grassSingle, new Vector3(Random.Range(toX, fromX), 0f, Random.Range(fromZ, toZ)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
			Instantiate(grassMultipe, new Vector3(Random.Range(toX, fromX), 0f, Random.Range(fromZ, toZ)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
		}
		for(int i=0;i<1;i++){
			Instantiate(flowerSingle, new Vector3(Random.Range(toX, fromX), 0f, Random.Range(fromZ, toZ)), new Quaternion(0, Random.Range(0f, 1f), 0, 0.7f));
		}

		// The whole rectangle slides by x and z, so the next call extends from the new edge. After
		// z = 10, it spans z 0..50.
		if(x!=0){
			originXmin = originXmin + x;
			originXmax = originXmax + x;
		}

		if(z!=0){
			originZmin = originZmin + z;
			originZmax = originZmax + z;
		}
	}

}
