using UnityEngine;

public enum HeroUnlockCriteria { VirtualCurrency, IAP, Both, LevelBased }

[System.Serializable]
public class UserHeroStats
{

}

[System.Serializable]
public class UserHeroMetadata
{
    public bool isLocked;
    public HeroUnlockCriteria unlockCriteria;
    public int primaryUnlockValue;
    public int secondaryUnlockValue;
}

public class UserHeroController : MonoBehaviour
{
    [SerializeField]
    private UserHeroStats[] userStats;
    [SerializeField]
    private UserHeroMetadata[] userHeroUnlockMeta;

    private static UserHeroController _controller;
    public static UserHeroController SharedInstance { get { return _controller; } }

    private void Awake()
    {
        //To persist it across scene...
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Returns the hero stats...
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public UserHeroStats GetUserStats(int index)
    {
        if(index >= 0 && index < userStats.Length)
        {
            return userStats[index];
        }
        return null;
    }

    /// <summary>
    /// Returns the user hero unlock metadata...
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public UserHeroMetadata GetUserUnlockMeta(int index)
    {
        if (index >= 0 && index < userHeroUnlockMeta.Length)
        {
            return userHeroUnlockMeta[index];
        }
        return null;
    }

    /// <summary>
    /// Returns whether the user hero is already unlocked or not....
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsUserHeroUnlocked(int index)
    {
        if (index >= 0 && index < userHeroUnlockMeta.Length)
        {
            //If the hero is not locked or the hero is locked but already unlocked...
            return !userHeroUnlockMeta[index].isLocked || PlayerPrefs.GetInt("_isHeroUnlocked" + index, 0) == 1;
        }
        return false;
    }

    public int GetUnlockedHeroCount()
    {
        int unlockedHeroCount = 0;
        for (int i = 0; i < userHeroUnlockMeta.Length; i++)
        {
            if (IsUserHeroUnlocked(i))
            {
                unlockedHeroCount += 1;
            }
        }
        return unlockedHeroCount;
    }

    /// <summary>
    /// Attempts to unlock the hero, failedCriteria is used to retrieve potential missed criteria due to user error... (like insufficient cash...)
    /// </summary> 
    /// <param name="index"></param>
    /// <returns></returns>
    public bool UnlockUserHero(int index, out HeroUnlockCriteria failedCriteria)
    {
        if (index >= 0 && index < userHeroUnlockMeta.Length)
        {
            UserHeroMetadata userHero = userHeroUnlockMeta[index];
            //If the hero is not already unlocked...
            if (userHero.isLocked && !IsUserHeroUnlocked(index))
            {
                failedCriteria = userHero.unlockCriteria;

                switch (userHero.unlockCriteria)
                {
                    //Cash Unlock...
                    case HeroUnlockCriteria.VirtualCurrency:
                        //Check if the user have enough currency...
                        if (userHero.primaryUnlockValue <= UIManager.SharedInstance.PlayerCash)
                        {
                            //Reduce Cash from the player...
                            UIManager.SharedInstance.PlayerCash -= userHero.primaryUnlockValue;

                            //Unlock the user hero and show success message...
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        return false;

                    //IAP Unlock...
                    case HeroUnlockCriteria.IAP:

                        IAPController.SharedInstance.PurchaseNonConsumableProduct(userHero.primaryUnlockValue);
                        return false;

                    //Both Unlock...
                    case HeroUnlockCriteria.Both:
                        if (userHero.primaryUnlockValue <= UIManager.SharedInstance.PlayerCash)
                        {
                            //Reduce Cash from the player...
                            UIManager.SharedInstance.PlayerCash -= userHero.primaryUnlockValue;

                            //Unlock the user hero and show success message...
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        else
                        {
                            //Start IAP Unlock...
                            IAPController.SharedInstance.PurchaseNonConsumableProduct(userHero.secondaryUnlockValue);
                            return false;
                        }

                    //Level Unlock...
                    case HeroUnlockCriteria.LevelBased:

                        //Unlock the hero if the user is eligible...(or fail it)
                        if (userHero.primaryUnlockValue <= UIManager.SharedInstance.UnlockedLevelNumber)
                        {
                            //Unlock the user hero and show success message...
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        return false;
                }
            }
        }
        failedCriteria = HeroUnlockCriteria.Both;
        return false;
    }

    public void OnUserHeroUnlockedSuccessfully(int index)
    {
        if (index >= 0 && index < userHeroUnlockMeta.Length)
        {
            PlayerPrefs.SetInt("_isHeroUnlocked" + index, 1);
            UserHeroSelection userHeroSelection = FindObjectOfType<UserHeroSelection>();
            if (userHeroSelection != null)
            {
                userHeroSelection.ShowSelectedHero();
            }
        }
    }
}
