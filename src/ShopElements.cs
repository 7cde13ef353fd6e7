/*
 * Drives one shop item button whose state lives in PlayerPrefs. Setup draws the button for item
 * index i. Items below 6 are unlocked under key "i" and marked selected under "i"+"option". Items
 * 6 and up are only bought once, under "i"+"cube". A click either spends "currentCoin" or toggles
 * the selection and stores "currentPlayer". It then calls the ShopController found in Start to
 * refresh the coins, report a shortfall or clear the other selected rows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopElements : MonoBehaviour {
    public Button Unlock;
    public Text Price;

    public Sprite selectedImage;
    public Sprite UnlockedImage;
    public Sprite UnLockImage;
    public GameObject ItemObj;
    GameObject shopObject;
    bool tag;

    /// <summary>
    /// Indexed by item index, with 17 entries, so i must be 0 to 16. Items 0 to 5 cost 100 and
    /// items 6 to 16 cost 200.
    /// </summary>
    int[] prices = new int[] { 100, 100, 100, 100, 100, 100, 200, 200, 200, 200, 200, 200, 200, 200, 200, 200, 200 };
    int price;
	// Use this for initialization
    void Start()
    {
        // Stays null if no object of that name exists; every later use checks it first, so the
        // controller calls are then skipped.
        shopObject = GameObject.Find("ShopController");
    }

    public void Setup(int i, GameObject entryObj) {
        Price.text =prices[i].ToString();
        tag = PlayerPrefs.HasKey(i.ToString());

        // Items below 6 have three states: not bought shows "Unlock", bought shows "Select", and
        // bought with the option key shows "Selected".
        if(i < 6)
        {
            if (PlayerPrefs.HasKey(i.ToString()))
           {
                 if (PlayerPrefs.HasKey(i.ToString() + "option"))
                {
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Selected");
                    Unlock.GetComponent<Image>().sprite = selectedImage;
                }
                else
                {
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Select");
                    Unlock.GetComponent<Image>().sprite = UnlockedImage;
                }
            }
            else
            {
                Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Unlock");
                Unlock.GetComponent<Image>().sprite = UnLockImage;
            }
        }
        else
        {
            // A bought item from 6 up cannot be clicked again, since its button is disabled.
            if (PlayerPrefs.HasKey(i.ToString() + "cube"))
            {
                Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Unlocked");
                Unlock.GetComponent<Image>().sprite = UnlockedImage;
                Unlock.interactable = false;
            }
            else
            {
                Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Unlock");
                Unlock.GetComponent<Image>().sprite = UnLockImage;
                Unlock.interactable = true;
            }

        }

        // Clearing first keeps repeated Setup calls from stacking handlers; stacked handlers would
        // run a purchase once per handler on a single click.
        Unlock.onClick.RemoveAllListeners();
        // The index is passed as a string and parsed back to an int inside unlockClick.
        Unlock.onClick.AddListener(() => { unlockClick(i.ToString()); });
        entryObj.transform.SetParent(ItemObj.transform);
        entryObj.GetComponent<RectTransform>().anchoredPosition = entryObj.GetComponent<RectTransform>().position;
    }

    void unlockClick(string index)
    {
        Debug.Log("click index " + index + " " + PlayerPrefs.HasKey(index));
        if (int.Parse(index) < 6)
        {
            if (PlayerPrefs.HasKey(index))
            {
                // Clicking the selected item deselects it and stores 0. Otherwise the item is
                // selected and index+1 is stored, so 0 means none and index 2 stores 3.
                if (PlayerPrefs.HasKey(index + "option"))
                {
                    Debug.Log("1");
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Select");
                    Unlock.GetComponent<Image>().sprite = UnlockedImage;
                    PlayerPrefs.DeleteKey(index + "option");
                    PlayerPrefs.SetInt("currentPlayer", 0);

                }
                else
                {
                    Debug.Log("2");
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Selected");
                    Unlock.GetComponent<Image>().sprite = selectedImage;
                    PlayerPrefs.SetInt("currentPlayer", int.Parse(index) + 1);
                    PlayerPrefs.SetString(index + "option", "yes");
                    // Clears the option key on every other row, so at most one item stays
                    // selected.
                    updateOtherButton(index);
                }

            }
            else
            {
                int tempCoin = PlayerPrefs.GetInt("currentCoin");
                // Example: with 150 coins and price 100, 50 coins remain and key "index" is saved.
                // With 80 coins the controller's coinNotEnough runs instead.
                if(tempCoin >= prices[int.Parse(index)])
                {
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Select");
                    Unlock.GetComponent<Image>().sprite = UnlockedImage;
                    tempCoin -= prices[int.Parse(index)];
                    PlayerPrefs.SetInt("currentCoin", tempCoin);
                    PlayerPrefs.SetString(index, "yes");
                    updateCoin();

                }else if (shopObject)
                {
                    shopObject.GetComponent<ShopController>().coinNotEnough();

                }
                
            }
        }
        else
        {
            int tempCoin = PlayerPrefs.GetInt("currentCoin");
            if (tempCoin >= prices[int.Parse(index)])
            {
                // If the item is already owned, nothing is charged and nothing changes.
                if (!PlayerPrefs.HasKey(index + "cube"))
                {
                    Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Unlocked");
                    Unlock.GetComponent<Image>().sprite = UnlockedImage;
                    Unlock.interactable = false;
                    tempCoin -= prices[int.Parse(index)];
                    PlayerPrefs.SetInt("currentCoin", tempCoin);
                    PlayerPrefs.SetString(index +"cube", "yes");
                    updateCoin();
                }

            }else if (shopObject)
            {
                shopObject.GetComponent<ShopController>().coinNotEnough();

            }
        }
    }

    void updateCoin()
    {
       if(shopObject)
        {
            shopObject.GetComponent<ShopController>().updateCoin();
        }
    }

    void updateOtherButton(string index)
    {
        Debug.Log("updateOtherButton");
        
        if (shopObject)
        {
            // The i-th ShopElements found under shopPanel is treated as item i, so the panel's
            // child order must match the item indices.
            ShopElements[] shopComp = shopObject.GetComponent<ShopController>().shopPanel.GetComponentsInChildren<ShopElements>();
            Debug.Log("++++ ");
            for (int i =0; i<shopComp.Length; i++)
            {
                Debug.Log("++++ " + i + PlayerPrefs.HasKey(i.ToString()));
                if (PlayerPrefs.HasKey(i.ToString())){
                     Debug.Log("++++ " + i + PlayerPrefs.HasKey(i.ToString() + "option"));
                  if (PlayerPrefs.HasKey(i.ToString() + "option")){


                        // The row that was just selected keeps its key and its "Selected" look.
                        if (i != int.Parse(index))
                        {
                            PlayerPrefs.DeleteKey(i.ToString() + "option");
                            shopComp[i].Unlock.GetComponentInChildren<Text>().text = LocalizationManager.GetInstance.GetValue("Select");
                            shopComp[i].Unlock.GetComponent<Image>().sprite = UnlockedImage;

                        }
                  }
                }
            }
        }
    }
}
