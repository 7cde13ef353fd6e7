/*
 * Gives a quad a random pastel tint in the material's "_Color2" property, then slowly pulses it
 * forever. Start picks the starting colour, a random step size and random upper and lower bounds,
 * and then starts ChangeColors. Every waitTime seconds ChangeColors moves one channel by one step.
 * While rising it raises red to the upper bound, then green, then blue. Once all three reach it,
 * it switches to falling and lowers them in the same order to the lower bound. Alpha stays fixed,
 * and each run starts the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuadController : MonoBehaviour
{
    public float waitTime;
    private bool fullColor;
    private float colorMax;
    private float colorMin;
    private float colorStep;
    public Gradient gradient;
    // Start is called before the first frame update
    void Start()
    {
        StartColor();
        // With a step of 0.005, red rising from 0.8 to an upper bound of 0.95 takes 30 waits.
        colorStep = Random.Range(0.001f, 0.01f);
        colorMax = Random.Range(0.9f, 1f);
        colorMin = Random.Range(0.6f, 0.7f);
        fullColor = false;
        StartCoroutine(ChangeColors());
    }

    private void StartColor()
    {
        // The integer overload excludes the maximum, so sk is 0, 1 or 2 and one of the three
        // branches always runs.
        int sk = Random.Range(0, 3);

        float r = 0;
        float g = 0;
        float b = 0;

        if (sk == 0)
        {
            r = Random.Range(0.7f, 0.9f);
            g = Random.Range(0.5f, 0.7f);
            b = Random.Range(0.8f, 0.9f);
        }
        else if (sk == 1)
        {
            r = Random.Range(0.1f, 0.8f);
            g = Random.Range(0.8f, 0.9f);
            b = Random.Range(0.1f, 0.8f);
        }
        else if (sk == 2)
        {
            r = Random.Range(0.4f, 0.6f);
            g = Random.Range(0.5f, 0.6f);
            b = Random.Range(0.8f, 0.9f);
        }

        float alpha = Random.Range(0.3f, 0.4f);

        Debug.Log("color " + r + "," + g + "," + b);
        // Accessing material gives this renderer its own material instance, so each quad's colour
        // changes independently.
        gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r, g, b, alpha));
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator ChangeColors()
    {
        // The wait comes first, so the first colour change happens waitTime seconds after Start.
        yield return new WaitForSeconds(waitTime);

        float r = gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color2").r;
        float g = gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color2").g;
        float b = gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color2").b;
        float alpha = gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color2").a;

        // Only the first channel still outside the bound changes in a single call, so the channels
        // move one after another, not together.
        if (fullColor)
        {
            if (r > colorMin)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r - colorStep, g, b, alpha));
            }
            else if (g > colorMin)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r, g - colorStep, b, alpha));
            }
            else if (b > colorMin)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r, g, b - colorStep, alpha));
            }

            // The check uses the values read before this call's step, so the direction flips one
            // call after the last channel reaches its bound.
            if (r <= colorMin && g <= colorMin && b <= colorMin)
            {
                fullColor = false;
            }
        }
        else
        {
            if (r < colorMax)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r + colorStep, g, b, alpha));
            }
            else if (g < colorMax)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r, g + colorStep, b, alpha));
            }
            else if (b < colorMax)
            {
                gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color2", new Color(r, g, b + colorStep, alpha));
            }

            if (r >= colorMax && g >= colorMax && b >= colorMax)
            {
                fullColor = true;
            }
        }

        // Starting a new coroutine instead of looping keeps the cycle going for as long as this
        // object stays active.
        StartCoroutine(ChangeColors());
    }
}
