/*
 * Shows a star rating popup, kept as one instance that persists across scenes. ShowRateUsAtLevel
 * opens it only when the play count matches and no rating has been saved yet. ShowRateUs resets
 * the stars and feedback field and reveals Cancel after a delay. OnRatingSelected then picks a
 * path: three stars or fewer opens an email draft with the feedback, and more than three opens the
 * app's store page. Rate or Cancel save "isRated" so the automatic prompt stops, while Later only
 * hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
    /// <summary>
    /// Count of plays compared with the level number in ShowRateUsAtLevel, and raised by UIManager
    /// each time a level is cleared.
    /// </summary>
    [HideInInspector]
    public int GamePlayNumber;

    [SerializeField]
    private GameObject popup;
    [SerializeField]
    private RectTransform bg;
    [SerializeField]
    private GameObject cancelButton;
	[SerializeField]
	private GameObject rateButton;
	[SerializeField]
	private GameObject[] filledStars;
	[SerializeField]
	private InputField feebackText;
    private int starsRated;
    /// <summary>
    /// The first instance is kept; any copy that arrives with a later scene load is removed in
    /// Awake.
    /// </summary>
    private static RateUs _instance;
    public static RateUs SharedInstance { get { return _instance; } }

    // Use this for initialization
    void Awake()
    {
        //To persist it across scene...
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate at once, so only the first instance stays in
            // use.
            DestroyImmediate(gameObject);
        }
    }

    private void OnDisable()
    {
        // Stops a pending EnableCancel queued by ShowRateUs from running after the popup's owner
        // is disabled.
        CancelInvoke("EnableCancel");
    }

    public bool ShowRateUsAtLevel(int levelNumber)
    {
        // Example: GamePlayNumber 2, levelNumber 2 and no saved rating shows the popup and returns
        // true. The caller uses that result to skip an ad.
        if (GamePlayNumber == levelNumber && PlayerPrefs.GetInt("isRated", 0) == 0)
        {
            ShowRateUs();
            return true;
        }
        return false;
    }

    public void ShowRateUs(bool showForced = false)
    {
        cancelButton.SetActive(false);
        rateButton.SetActive(false);

        //Initialize the stars
        for(int i = 0; i < filledStars.Length; i++)
        {
            filledStars[i].SetActive(false);
        }

		feebackText.text = string.Empty;
		feebackText.gameObject.SetActive(false);
        bg.sizeDelta = new Vector2(687, 300);
        popup.SetActive(true);
        // Cancel stays hidden for the first 1.5 seconds; choosing a rating reveals it sooner.
        Invoke("EnableCancel", 1.5f);
    }

	private void EnableCancel()
    {
        cancelButton.SetActive(true); 
    }

    public void OnRatingSelected(int starCount)
    {
        rateButton.SetActive(true);
        cancelButton.SetActive(true);
        starsRated = starCount;
        // Example: 3 stars shows the feedback field, focuses it, grows the background height from
        // 300 to 409 and labels the button "Feedback". 4 stars hides the field and labels it
        // "Rate".
        if (starsRated <= 3)
        {
            feebackText.gameObject.SetActive(true);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(feebackText.gameObject);
            bg.sizeDelta = new Vector2(687, 409);
            rateButton.GetComponentInChildren<Text>().text = "Feedback";
        }
        else
        {
            feebackText.gameObject.SetActive(false);
            bg.sizeDelta = new Vector2(687, 300);
            rateButton.GetComponentInChildren<Text>().text = "Rate";
        }

        // Example: with five star images and starCount 4, indices 0 to 3 are lit and index 4 is
        // hidden.
        for(int i = 0; i < filledStars.Length; i++)
        {
            if (i < starsRated)
                filledStars[i].SetActive(true);
            else
                filledStars[i].SetActive(false);
        }
    }

    public void OnLaterClicked()
    {
        popup.SetActive(false);
    }

    public void OnCancelClicked()
    {
        popup.SetActive(false);
        // Saving the flag stops ShowRateUsAtLevel from opening the popup again.
        PlayerPrefs.SetInt("isRated", 1);
    }

    public void OnRateClicked()
    {
        // Uses the same three-star threshold as OnRatingSelected, so the button label matches the
        // action.
        if(starsRated <= 3)
        {
            //Feedback code...
            string emailAddress = StarterPack.Configuration.SharedInstance.SupportEmail;
            string subject = MyEscapeURL("Feedback - " + Application.productName);
            string body = MyEscapeURL("Review: " + starsRated + " Stars\r\n\r\n" + feebackText.text + "\r\n\r\n");
            Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject + "&body=" + body);
        }
        else
        {
            string url = "market://details?id=" + StarterPack.Configuration.SharedInstance.AndroidAppID;
            Application.OpenURL(url);
        }
        
        popup.SetActive(false);
        PlayerPrefs.SetInt("isRated", 1);
    }

    private string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as '+', which mail clients do not read as spaces in a mailto
        // link, so each one becomes %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
