/*
 * Runs the hero picker, where the heroes are the children of an object tagged "UserHeroesRepo".
 * Exactly one hero model is active at a time, and Select can be pressed only when that hero is
 * unlocked. Browsing to an unlocked hero saves it as the current hero. Unlocking goes through
 * UserHeroController; when cash runs short, a popup offers a rewarded video to earn more.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserHeroSelection : MonoBehaviour
{

    [SerializeField]
    private GameObject unlockButton;

    [SerializeField]
    private Button selectButton;

    /// <summary>
    /// Cached children of the repo object, in child order, so each index matches the hero indices
    /// used by UserHeroController.
    /// </summary>
    private GameObject[] userHeroes;
    private int selectedHero;

    public Text price;

    // Use this for initialization
    void Awake()
    {
        InitHeroReferences();
    }

    private void OnEnable()
    {
        // Browsing starts from the saved selection each time the menu opens.
        selectedHero = UIManager.SharedInstance.CurrentSelectedHero;
        ShowSelectedHero();

        if (userHeroes[0] != null)
        {
            // The hero models are shown only while this menu is enabled; OnDisable hides them
            // again.
            userHeroes[0].transform.parent.gameObject.SetActive(true);
        }
        // Camera.main is read again on each enable, since the scene and its camera can change
        // between openings.
        transform.root.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    private void OnDisable()
    {
        if (userHeroes[0] != null)
        {
            userHeroes[0].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On Clicking next hero...
    /// </summary>
    public void OnNextHeroClicked()
    {
        selectedHero++;
        // Wraps forward. Example: with 4 heroes, index 3 goes to 0.
        if (selectedHero >= userHeroes.Length)
        {
            selectedHero = 0;
        }
        ShowSelectedHero();
    }

    /// <summary>
    /// On Clicking previous hero...
    /// </summary>
    public void OnPreviousHeroClicked()
    {
        selectedHero--;
        if (selectedHero < 0)
        {
            // Wraps backward from the first hero to the last.
            selectedHero = userHeroes.Length - 1;
        }
        ShowSelectedHero();

        if (UserHeroController.SharedInstance.IsUserHeroUnlocked(selectedHero))
        {
            UIManager.SharedInstance.CurrentSelectedHero = selectedHero;
        }
    }

    /// <summary>
    /// On clicking unlock button...
    /// </summary>
    public void OnHeroUnlockClicked()
    {
        HeroUnlockCriteria failCriteria;
        // False also comes back when an IAP purchase has only been started, and when the hero is
        // already unlocked; failCriteria is then IAP or Both, so no popup is shown.
        if (!UserHeroController.SharedInstance.UnlockUserHero(selectedHero, out failCriteria))
        {
            switch (failCriteria)
            {
                case HeroUnlockCriteria.VirtualCurrency:
                    GenericPopup.SharedInstance.Create("Out of Cash!", "You don't have enough cash to unlock it!\nGet Some free cash.",
                        "Cancel", (popup) =>
                        {
                            Destroy(popup);
                        }, "Watch Video", (popup) =>
                        {
                            // The reward handler is set before the video starts, and the popup
                            // closes only if ShowRewardedVideo reports that a video is playing.
                            AdsManager.SharedInstance.OnRewardedVideoCompleted = (int reward) =>
                            {
                                UIManager.SharedInstance.PlayerCash += reward;
                            };
                            if (AdsManager.SharedInstance.ShowRewardedVideo())
                                Destroy(popup);
                        });
                    break;
                case HeroUnlockCriteria.LevelBased:
                    // A level-based failure only writes a log message.
                    print("Level Based Error Message!!!");
                    break;
            }
        }
    }
    /// <summary>
    /// Initializes the Hero References...
    /// </summary>
    private void InitHeroReferences()
    {
        // If no object carries the tag, userHeroes is left as it was.
        GameObject obj = GameObject.FindGameObjectWithTag("UserHeroesRepo");
        if (obj != null)
        {
            Transform repoParent = obj.transform;
            userHeroes = new GameObject[repoParent.childCount];
            for (int i = 0; i < userHeroes.Length; i++)
            {
                userHeroes[i] = repoParent.transform.GetChild(i).gameObject;
            }
        }
    }

    public void ShowSelectedHero()
    {
        // The lookup runs again when the cache is empty or its first entry reads as null, as a
        // destroyed Unity object does after a scene change.
        if (userHeroes == null || userHeroes.Length == 0 || userHeroes[0] == null)
        {
            InitHeroReferences();
        }
        for (int i = 0; i < userHeroes.Length; i++)
        {
            if (selectedHero == i)
            {
                userHeroes[i].SetActive(true);
            }
            else
            {
                userHeroes[i].SetActive(false);
            }
        }
        if (UserHeroController.SharedInstance.IsUserHeroUnlocked(selectedHero))
        {
            selectButton.interactable = true;
            unlockButton.gameObject.SetActive(false);

        }
        else
        {
            selectButton.interactable = false;
            unlockButton.gameObject.SetActive(true);

        }

        // Browsing to an unlocked hero saves it as the current hero, with no separate Select step
        // needed.
        if (UserHeroController.SharedInstance.IsUserHeroUnlocked(selectedHero))
        {
            UIManager.SharedInstance.CurrentSelectedHero = selectedHero;
        }
        // Shows primaryUnlockValue whatever the unlock criteria is.
        price.text = UserHeroController.SharedInstance.GetUserUnlockMeta(selectedHero).primaryUnlockValue.ToString();
    }
}
