/*
 * Base class for shop windows. Init shows the window and refreshes gems. RefreshCurrencies reads
 * GemPoints and reports event code 1, and OnClickQuit hides the window and reports code 2. Init
 * must come before RefreshCurrencies, because RefreshCurrencies calls the callback.
 */
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public delegate void ShopEventDelegate(int shopId, int eventCode);

    public ShopTutorialGuide tutorialGuide;
    public int shopId;
    public UILabel lbl_gems;

    protected int gems;
    protected ShopEventDelegate OnShopEvent;

    public virtual void Init(ShopEventDelegate callback)
    {
        // Only the first callback is kept.
        if(OnShopEvent==null)
        {
            OnShopEvent = callback;
        }
        gameObject.SetActive(true);
        RefreshCurrencies();
    }

    public void RefreshCurrencies()
    {
        gems = PlayerPrefs.GetInt("GemPoints");
        if(lbl_gems!=null)
        {
            lbl_gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
        }
        OnShopEvent(shopId, 1);
    }

    public void TurnOff()
    {
        if(gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    #region RESPONSE TO CLCIKS
    public void OnClickQuit()
    {
        gameObject.SetActive(false);
        OnShopEvent(shopId, 2);
    }

    public void OnClickHelp()
    {
        tutorialGuide.StartTips();
    }
    #endregion
}
