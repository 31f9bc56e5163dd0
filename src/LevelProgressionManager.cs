using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One per level. Keeps what the current attempt collected (coins, items, puzzle pieces, extra
/// hearts) and the time spent, applies each item as it is collected, and commits the attempt into
/// GameData when the level is won. Instance is set in Awake, since collectables may register their
/// coins before their Start.
/// </summary>
public class LevelProgressionManager : MonoBehaviour
{
    private static LevelProgressionManager s_Instance = null;
    public static LevelProgressionManager Instance
    {
        get { return s_Instance; }
    }

    int m_WorldNumber;
    int m_LevelNumber;

    int m_TemporaryCoinsCollected;
    int m_TemporaryHealthBoosts;
    List<CollectableInfo> m_TemporaryItems = new List<CollectableInfo>();
    List<int> m_TemporaryPuzzlePieces = new List<int>();
    float m_TimeSpentInLevel;

    int m_NumberOfItemsInLevel;
    int m_NumberOfCoinsInLevel;

    // The health that extra hearts are given to when the attempt is committed.
    MonoBehaviour m_HeroHealth;

    /// <summary>
    /// Coins collected in the current attempt.
    /// </summary>
    public int TemporaryCoinsCollected
    {
        get { return m_TemporaryCoinsCollected; }
    }

    /// <summary>
    /// Puzzle pieces collected in the current attempt.
    /// </summary>
    public List<int> TemporaryPuzzlePieces
    {
        get { return m_TemporaryPuzzlePieces; }
    }

    public float TimeSpentInLevel
    {
        get { return m_TimeSpentInLevel; }
    }

    void Awake()
    {
        s_Instance = this;
        GameData.Instance.GetCurrentLevel(out m_WorldNumber, out m_LevelNumber);
    }

    void Start()
    {
        EventManager.Instance.RegisterListener(GameEventType.e_ItemCollected, ItemCollected);
    }

    void Update()
    {
        m_TimeSpentInLevel += FrameTimeManager.FrameTime;
        // The profile's play time counts the time spent in levels.
        GameData.Instance.AddTimeSpent(FrameTimeManager.FrameTime);
    }

    public void IncrementItemNumberInLevel()
    {
        m_NumberOfItemsInLevel++;
    }

    public void IncrementNumberOfCoinsInLevel(int numberOfCoins)
    {
        m_NumberOfCoinsInLevel += numberOfCoins;
    }

    /// <summary>
    /// Extra hearts collected in the current attempt, added to the saved maximum on respawn.
    /// </summary>
    public int GetMaxHealth()
    {
        return m_TemporaryHealthBoosts;
    }

    /// <summary>
    /// True when the item was collected in this attempt or in a saved one.
    /// </summary>
    public bool ContainsItem(CollectableInfo item)
    {
        List<CollectableInfo> saved = GameData.Instance.GetLevelProgression(m_WorldNumber, m_LevelNumber).m_ItemsCollected;
        return ContainsItem(m_TemporaryItems, item) || ContainsItem(saved, item);
    }

    static bool ContainsItem(List<CollectableInfo> items, CollectableInfo item)
    {
        foreach (CollectableInfo other in items)
        {
            if (other == item ||
                (other.m_CollectableType == item.m_CollectableType && other.m_AbilityType == item.m_AbilityType &&
                 other.m_AccessoryType == item.m_AccessoryType && other.m_AccessoryName == item.m_AccessoryName &&
                 other.m_ClothingSchemeName == item.m_ClothingSchemeName && other.m_ComicBookPagePiece == item.m_ComicBookPagePiece))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the collected item to the attempt and the player, then lets the collectable finish.
    /// </summary>
    void ItemCollected(GameEventData data)
    {
        CollectableEventData collectableData = (CollectableEventData)data;
        Collectable collectable = collectableData.m_Collectable;
        CollectableInfo info = collectable.m_CollectableInfo;
        MonoBehaviour hero = collectableData.m_Hero;

        switch (info.m_CollectableType)
        {
            case Collectable.CollectableType.e_Coin:
                m_TemporaryCoinsCollected += info.m_NumberOfCoins;
                break;
            case Collectable.CollectableType.e_Health:
                NewSimpleHealth health = hero.GetComponent<NewSimpleHealth>();
                if (health != null)
                {
                    health.Heal((uint)info.m_HealthRegained);
                }
                break;
            case Collectable.CollectableType.e_HealthBoost:
                m_TemporaryHealthBoosts++;
                m_TemporaryItems.Add(info);
                NewSimpleHealth boostedHealth = hero.GetComponent<NewSimpleHealth>();
                if (boostedHealth != null)
                {
                    // The extra heart counts at once, within the cap PlayerHealth applies on
                    // respawn, and comes filled.
                    boostedHealth.m_MaxHealth = Mathf.Min(GameData.Instance.PlayerMaxHealth + m_TemporaryHealthBoosts, GameData.Instance.m_MaxHealth);
                    boostedHealth.ResetHealth();
                    m_HeroHealth = boostedHealth;
                }
                else
                {
                    m_HeroHealth = hero.GetComponent<SimpleHealth>();
                }
                break;
            case Collectable.CollectableType.e_Ability:
                GameData.Instance.UnlockAbility(info.m_AbilityType, hero);
                m_TemporaryItems.Add(info);
                break;
            case Collectable.CollectableType.e_Accessory:
                GameData.Instance.UnlockClothing(info.m_AccessoryType, info.m_AccessoryName);
                m_TemporaryItems.Add(info);
                break;
            case Collectable.CollectableType.e_ClothingScheme:
                GameData.Instance.UnlockClothingScheme(info.m_ClothingSchemeName);
                m_TemporaryItems.Add(info);
                break;
            case Collectable.CollectableType.e_ComicBookPage:
                m_TemporaryPuzzlePieces.Add(info.m_ComicBookPagePiece);
                break;
        }

        collectable.CollectionComplete();
    }

    /// <summary>
    /// Commits the attempt into GameData: coins, items, puzzle pieces (and their comic pages),
    /// best time and extra hearts.
    /// </summary>
    public void SaveLevelProgression()
    {
        GameData.Instance.AddCoins((uint)m_TemporaryCoinsCollected);

        GameData.LevelProgression progression = GameData.Instance.GetLevelProgression(m_WorldNumber, m_LevelNumber);
        foreach (CollectableInfo item in m_TemporaryItems)
        {
            if (!ContainsItem(progression.m_ItemsCollected, item))
            {
                progression.m_ItemsCollected.Add(item);
            }
        }
        // A piece counts towards the player's completion once: each piece first brought home
        // unlocks the next page of the comic book.
        foreach (int piece in m_TemporaryPuzzlePieces)
        {
            if (!progression.m_ComicBookPagePieces.Contains(piece))
            {
                progression.m_ComicBookPagePieces.Add(piece);
                GameData.Instance.UnlockNewComicPage();
            }
        }
        if (progression.m_BestTime <= 0f || m_TimeSpentInLevel < progression.m_BestTime)
        {
            progression.m_BestTime = m_TimeSpentInLevel;
        }
        GameData.Instance.SetLevelProgression(m_WorldNumber, m_LevelNumber, progression);

        for (int i = 0; i < m_TemporaryHealthBoosts && m_HeroHealth != null; i++)
        {
            GameData.Instance.UnlockAdditionalHeart(m_HeroHealth);
        }
    }

    /// <summary>
    /// Forgets the current attempt.
    /// </summary>
    public void EraseLevelProgresion()
    {
        m_TemporaryCoinsCollected = 0;
        m_TemporaryHealthBoosts = 0;
        m_TemporaryItems.Clear();
        m_TemporaryPuzzlePieces.Clear();
        m_TimeSpentInLevel = 0f;
    }
}
