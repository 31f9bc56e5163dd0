/*
 * Holds one in-memory record of a player's progress, reached through the lazily created Instance:
 * coins, unlocked abilities, maximum health, unlocked and beaten levels, per-level progression,
 * comic pages, clothing, colour schemes and play time. Gameplay code calls the unlock and query
 * methods during play. Ability and clothing changes are also pushed straight onto a character,
 * which may be a RaycastCharacterController or a NewRaycastCharacterController, so most
 * character-facing methods come in two forms picked by a type check. ResetCharacter rebuilds a
 * character by clearing its ability flags, reapplying the stored abilities in unlock order and
 * re-showing the worn clothing. SaveData and LoadData move the fields as a group through
 * SaveGameData to a per-profile file, and ResetData, run by the constructor and by DeleteData,
 * builds the starting state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// The single shared object. It is created on first access to Instance, and the private
    /// constructor leaves no other way to get one.
    /// </summary>
    private static GameData s_Instance;

    /// <summary>
    /// Abilities are stored and saved as their int values, so the order of these members matters.
    /// Moving or inserting a member changes which ability an already saved number turns back into
    /// when ResetCharacter casts it.
    /// </summary>
    public enum Ability
    {
        e_None,
        e_Balloon,
        e_Jump,
        e_Crouch,
        e_Run,
        e_JumpOffEnemy,
        e_Slide,
        e_PushPull,
        e_DoubleJump,
        e_Climb,
        e_LedgeHang,
        e_WallJump,
        e_BiggerBalloon,
        e_SlopeSlide,
        e_HeadButt
    }

    /// <summary>
    /// Coins the player can still spend. RemoveCoins lowers it, but never below zero.
    /// </summary>
    private uint m_NumberOfCoins;
    /// <summary>
    /// Running total of coins ever added. RemoveCoins never lowers it, so it stays at or above
    /// m_NumberOfCoins.
    /// </summary>
    private uint m_TotalNumberOfCoinsCollected;
    /// <summary>
    /// Ability values in the order they were first unlocked, with no duplicates. ResetCharacter
    /// replays them in this order.
    /// </summary>
    private List<int> m_UnlockedAbilities = new List<int>();
    /// <summary>
    /// The initializers on these fields are overwritten by ResetData, which the constructor calls,
    /// so a new instance starts with 3 here rather than 1.
    /// </summary>
    private int m_PlayerMaxHealth = 1;

    /// <summary>
    /// Upper limit that UnlockAdditionalHeart clamps m_PlayerMaxHealth to.
    /// </summary>
    public int m_MaxHealth = 3;

    /// <summary>
    /// World added by the most recent UnlockLevel call, or 0 if that call did not add a new world.
    /// </summary>
    private int m_LastWorldUnlocked;

    /// <summary>
    /// Both maps go from world number to a list of level numbers. The Contains checks in
    /// UnlockLevel and BeatCurrentLevel keep each list free of duplicates.
    /// </summary>
    private Dictionary<int, List<int>> m_LevelsUnlocked = new Dictionary<int, List<int>>();
    private Dictionary<int, List<int>> m_LevelsBeaten = new Dictionary<int, List<int>> ();
    /// <summary>
    /// Index 0 holds the world number and index 1 the level number. m_LastLevelUnlocked uses the
    /// same layout.
    /// </summary>
    private int[] m_CurrentLevel = new int[2];
    private int[] m_LastLevelUnlocked = new int[2];

    /// <summary>
    /// Page numbers that UnlockNewComicPage fills as 0, 1, 2 and so on. m_LastPageRead is an index
    /// into this range.
    /// </summary>
    private List<int> m_ComicPagesUnlocked = new List<int>();
    private int m_LastPageRead;

    /// <summary>
    /// Clothing type, such as "Body" or "Head", mapped to its unlocked element ids. m_ClothingWorn
    /// holds at most one worn element per type, and an empty string is the type's original item.
    /// </summary>
    private Dictionary<string, List<string>> m_ClothingUnlocked = new Dictionary<string, List<string>>();
    private Dictionary<string, string> m_ClothingWorn = new Dictionary<string, string>();

    /// <summary>
    /// Names of unlocked colour schemes. m_SchemeOfOriginalClothing must be one of these to be
    /// chosen, and it is used as a material name under Materials.
    /// </summary>
    private List<string> m_ColorSchemesUnlocked = new List<string>();
    private string m_SchemeOfOriginalClothing = "Original";

    private float m_TimeSpent;

    /// <summary>
    /// Map from world number to a map from level number to that level's stored progression.
    /// </summary>
    private Dictionary<int, Dictionary<int, LevelProgression>> m_LevelProgressions =
        new Dictionary<int, Dictionary<int, LevelProgression>>();

    public string m_ProfileName = string.Empty;

    [System.Serializable]
    public class LevelProgression
    {
        /// <summary>
        /// A fresh LevelProgression holds zero best time, zero grade and empty lists.
        /// GetLevelProgression returns such an object for a level with nothing stored.
        /// </summary>
        public float m_BestTime = 0.0f;
        public int m_BestGrade;
        public List<CollectableInfo> m_ItemsCollected = new List<CollectableInfo>();
        public List<int> m_ComicBookPagePieces = new List<int>();
    }

    private GameData()
    {
        // Builds the starting state, including the default clothing, the first level and two comic
        // pages.
        ResetData();
    }

    //Property that retrieves the instance
    public static GameData Instance
    {
        // Creates the object on first use. Every later access returns that same object.
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameData();
            }

            return s_Instance;
        }
    }

    //Property that retrieves the PlayerMaxHealth
    public int PlayerMaxHealth
    {
        get { return m_PlayerMaxHealth; }
    }

    //Property that retrieves the number of coins
    public uint NumberOfCoins
    {
        get { return m_NumberOfCoins; }
    }

    public uint TotalNumberOfCoinsCollected
    {
        get { return m_TotalNumberOfCoinsCollected; }
    }

    //Method that sets the unlocked ability
    public void UnlockAbility(Ability ability, MonoBehaviour controller)
    {
        // An ability that is already unlocked is ignored completely, and the controller is not
        // touched again. Only a first unlock both records the ability and applies it live.
        if (m_UnlockedAbilities.Contains((int)ability) == false)
        {
            m_UnlockedAbilities.Add((int)ability);

            // Anything that is not a RaycastCharacterController is cast to
            // NewRaycastCharacterController. Any other component type throws InvalidCastException,
            // and a null controller leads to a NullReferenceException inside SetCharacterAbility.
            if (controller is RaycastCharacterController)
            {
                SetCharacterAbility(ability, (RaycastCharacterController)controller);
            }
            else
            {
                SetCharacterAbility(ability, (NewRaycastCharacterController)controller);
            }
        }
    }

    //Method that determines if an ability is unlocked
    public bool IsAbilityUnlocked(Ability ability)
    {
        // e_None counts as always unlocked, so a check against "no ability required" passes
        // without it ever being stored.
        return (ability == Ability.e_None || m_UnlockedAbilities.Contains((int)ability));
    }

    //Method that resets the unlocked abilities
    public void ResetUnlockedAbilities()
    {
        // Only the stored list is cleared. Flags already set on a character stay on until
        // ResetCharacter runs.
        m_UnlockedAbilities.Clear();
    }

    //Method that unlocks the health reward
    public void UnlockAdditionalHeart(MonoBehaviour health)
    {
        // Adds one heart and then clamps to m_MaxHealth. For example, with 3 hearts and a limit of
        // 3 the value becomes 4 and is pulled back to 3, so the call only refills health.
        m_PlayerMaxHealth++;

        if (m_PlayerMaxHealth > m_MaxHealth)
        {
            m_PlayerMaxHealth = m_MaxHealth;
        }
        // The new maximum is written into the health component and health is reset, so the extra
        // heart is usable at once. Any component that is not a SimpleHealth is cast to
        // NewSimpleHealth.
        if (health is SimpleHealth)
        {
            ((SimpleHealth)health).maxHealth = m_PlayerMaxHealth;
            ((SimpleHealth)health).ResetHealth();
        }
        else
        {
            ((NewSimpleHealth)health).m_MaxHealth = m_PlayerMaxHealth;
            ((NewSimpleHealth)health).ResetHealth();
        }
    }

    //Method that adds coins to the total available
    public void AddCoins(uint numberOfCoins)
    {
        // Both counters go up together. Spending only lowers m_NumberOfCoins, so the total keeps
        // every coin ever collected.
        m_NumberOfCoins += numberOfCoins;
        m_TotalNumberOfCoinsCollected += numberOfCoins;
    }

    //Method that removes coins from the total available
    public int RemoveCoins(uint numberOfCoins)
    {
        // Returns how many of the requested coins could not be paid. For example, asking for 10
        // with 4 held leaves 0 coins and returns 6, while asking for 3 with 4 held leaves 1 coin
        // and returns 0.
        int numberOfCoinsNotRemoved = 0;

        if (numberOfCoins <= m_NumberOfCoins)
        {
            m_NumberOfCoins -= numberOfCoins;
        }
        else
        {
            numberOfCoinsNotRemoved = (int)(numberOfCoins - m_NumberOfCoins);
            m_NumberOfCoins = 0;
        }

        return numberOfCoinsNotRemoved;
    }

    //Method that unlocks a character ability
    public void SetCharacterAbility(Ability ability, RaycastCharacterController controller)
    {
        // Switches on one ability, either enabling its flags or swapping in a balloon. The jump,
        // run and double jump flags are set on both the normal and the invincible component, so
        // the ability works in either form. e_HeadButt and e_None reach the default case and
        // change nothing on this controller type.
        switch (ability)
        {
            case Ability.e_Balloon:
                // The balloon is a child found by path under the controller's transform.
                // e_BiggerBalloon later writes the same two fields with the big balloon children,
                // so whichever of the two is applied last wins.
                controller.m_Balloon.m_Balloon = controller.transform.Find("Clown/Clown1:Balloon").GetComponent<Balloon>();
                controller.m_Balloon.m_InvincibleBalloon = controller.transform.Find("Invincible/RobotClown:Balloon").
                    GetComponent<Balloon>();
                break;
            case Ability.e_Jump:
                controller.m_Jump.m_JumpEnabled = true;
                controller.m_InvincibleJump.m_JumpEnabled = true;
                break;
            case Ability.e_Crouch:
                controller.crouch.canCrouch = true;
                break;
            case Ability.e_Run:
                controller.m_Movement.m_RunEnabled = true;
                controller.m_InvincibleMovement.m_RunEnabled = true;
                break;
            // On this controller type, jumping off enemies also turns on the crouch jump flag.
            case Ability.e_JumpOffEnemy:
                controller.m_Jump.m_JumpOffEnemyEnabled = true;
                controller.m_InvincibleJump.m_JumpOffEnemyEnabled = true;
                controller.crouch.canCrouchJump = true;
                break;
            case Ability.e_Slide:
                controller.crouch.canCrouchSlide = true;
                break;
            case Ability.e_SlopeSlide:
                controller.crouch.m_CanSlopeSlide = true;
                break;
            case Ability.e_PushPull:
                controller.m_PushPull.m_PushPullEnabled = true;
                break;
            case Ability.e_DoubleJump:
                controller.m_Jump.canDoubleJump = true;
                controller.m_InvincibleJump.canDoubleJump = true;
                break;
            case Ability.e_Climb:
                controller.climbing.allowClimbing = true;
                break;
            case Ability.e_LedgeHang:
                controller.ledgeHanging.canLedgeHang = true;
                break;
            case Ability.e_WallJump:
                controller.wall.canWallJump = true;
                break;
            case Ability.e_BiggerBalloon:
                controller.m_Balloon.m_Balloon = controller.transform.Find("Clown/Clown1:BigBalloon").GetComponent<Balloon>();
                controller.m_Balloon.m_InvincibleBalloon = controller.transform.Find("Invincible/RobotClown:BigBalloon").
                    GetComponent<Balloon>();
                break;
            default:
                break;
        }
    }

    public void SetCharacterAbility(Ability ability, NewRaycastCharacterController controller)
    {
        // Each case looks up the movement component through ComponentCache and sets that
        // component's flags. The abilities match the other overload, but run is enabled on both
        // ground and air movement here.
        switch (ability)
        {
            // The balloon children sit under "Model" on this controller type, so the paths differ
            // from the other overload.
            case Ability.e_Balloon:
                controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_Balloon =
                    controller.transform.Find("Model/Clown/Clown1:Balloon").GetComponent<Balloon>();
                controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_InvincibleBalloon =
                    controller.transform.Find("Model/Invincible/RobotClown:Balloon").GetComponent<Balloon>();
                break;
            case Ability.e_Jump:
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_JumpEnabled = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_JumpEnabled = true;
                break;
            case Ability.e_Crouch:
                controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanCrouch = true;
                break;
            case Ability.e_Run:
                controller.ComponentCache.RetrieveComponent<GroundMovement>().m_Movement.m_RunEnabled = true;
                controller.ComponentCache.RetrieveComponent<GroundMovement>().m_InvincibleMovement.m_RunEnabled = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Movement.m_RunEnabled = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleMovement.m_RunEnabled = true;
                break;
            // On this controller type, jumping off enemies also enables headbutt. e_HeadButt below
            // sets only the headbutt flags.
            case Ability.e_JumpOffEnemy:
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_JumpOffEnemyEnabled = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_JumpOffEnemyEnabled = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanHeadbutt = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanHeadbutt = true;
                break;
            case Ability.e_Slide:
                controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanCrouchSlide = true;
                break;
            case Ability.e_SlopeSlide:
                controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanSlopeSlide = true;
                break;
            case Ability.e_PushPull:
                controller.ComponentCache.RetrieveComponent<DragMovement>().m_DragDetails.m_DragEnabled = true;
                break;
            case Ability.e_DoubleJump:
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanDoubleJump = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanDoubleJump = true;
                break;
            case Ability.e_Climb:
                controller.ComponentCache.RetrieveComponent<ClimbMovement>().m_ClimbDetails.m_AllowClimbing = true;
                break;
            case Ability.e_LedgeHang:
                controller.ComponentCache.RetrieveComponent<LedgeManager>().m_LedgeDetails.m_CanLedgeHang = true;
                break;
            case Ability.e_WallJump:
                controller.ComponentCache.RetrieveComponent<WallMovement>().m_WallDetails.m_CanWallJump = true;
                break;
            case Ability.e_BiggerBalloon:
                controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_Balloon =
                    controller.transform.Find("Model/Clown/Clown1:BigBalloon").GetComponent<Balloon>();
                controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_InvincibleBalloon =
                    controller.transform.Find("Model/Invincible/RobotClown:BigBalloon").GetComponent<Balloon>();
                break;
            // Only this overload handles e_HeadButt. The other overload ignores it.
            case Ability.e_HeadButt:
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanHeadbutt = true;
                controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanHeadbutt = true;
                break;
            default:
                break;
        }
    }

    //Method that disables all character abilities
    private void DisableCharacterAbilities(RaycastCharacterController controller)
    {
        // Clears the balloon references and ability flags that SetCharacterAbility for this
        // controller type can set. This lets ResetCharacter rebuild the character from the stored
        // list alone.
        controller.m_Balloon.m_Balloon = null;
        controller.m_Balloon.m_InvincibleBalloon = null;
        controller.m_Jump.m_JumpEnabled = false;
        controller.m_InvincibleJump.m_JumpEnabled = false;
        controller.crouch.canCrouch = false;
        controller.crouch.m_CanSlopeSlide = false;
        controller.m_Movement.m_RunEnabled = false;
        controller.m_InvincibleMovement.m_RunEnabled = false;
        controller.m_Jump.m_JumpOffEnemyEnabled = false;
        controller.m_InvincibleJump.m_JumpOffEnemyEnabled = false;
        controller.crouch.canCrouchJump = false;
        controller.crouch.canCrouchSlide = false;
        controller.m_PushPull.m_PushPullEnabled = false;
        controller.m_Jump.canDoubleJump = false;
        controller.m_InvincibleJump.canDoubleJump = false;
        controller.climbing.allowClimbing = false;
        controller.ledgeHanging.canLedgeHang = false;
        controller.wall.canWallJump = false;
    }

    private void DisableCharacterAbilities(NewRaycastCharacterController controller)
    {
        // Clears the balloon references and flags that the NewRaycastCharacterController overload
        // of SetCharacterAbility can set. These include the run flags on both ground and air
        // movement and the headbutt flags.
        controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_Balloon =
            null;
        controller.ComponentCache.RetrieveComponent<FlyingMovement>().m_Flying.m_InvincibleBalloon =
            null;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_JumpEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_JumpEnabled = false;
        controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanCrouch = false;
        controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanSlopeSlide = false;
        controller.ComponentCache.RetrieveComponent<GroundMovement>().m_Movement.m_RunEnabled = false;
        controller.ComponentCache.RetrieveComponent<GroundMovement>().m_InvincibleMovement.m_RunEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Movement.m_RunEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleMovement.m_RunEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_JumpOffEnemyEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_JumpOffEnemyEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanHeadbutt = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanHeadbutt = false;
        controller.ComponentCache.RetrieveComponent<CrouchMovement>().m_Crouch.m_CanCrouchSlide = false;
        controller.ComponentCache.RetrieveComponent<DragMovement>().m_DragDetails.m_DragEnabled = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanDoubleJump = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanDoubleJump = false;
        controller.ComponentCache.RetrieveComponent<ClimbMovement>().m_ClimbDetails.m_AllowClimbing = false;
        controller.ComponentCache.RetrieveComponent<LedgeManager>().m_LedgeDetails.m_CanLedgeHang = false;
        controller.ComponentCache.RetrieveComponent<WallMovement>().m_WallDetails.m_CanWallJump = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_Jump.m_CanHeadbutt = false;
        controller.ComponentCache.RetrieveComponent<AirMovement>().m_InvincibleJump.m_CanHeadbutt = false;
    }

    //Method that resets the RaycastCharacter
    public void ResetCharacter(MonoBehaviour controller)
    {
        // The order matters. Everything is first disabled, so abilities from an earlier profile or
        // a reset list do not linger, and then the stored abilities are reapplied in unlock order.
        // That order decides whether the normal or the big balloon ends up attached.
        if (controller is RaycastCharacterController)
        {
            DisableCharacterAbilities((RaycastCharacterController)controller);

            for (int i = 0; i < m_UnlockedAbilities.Count; i++)
            {
                SetCharacterAbility((Ability)m_UnlockedAbilities[i], (RaycastCharacterController)controller);
            }

            // Clothing is reapplied after the abilities, with one ResetClothing overload for each
            // controller type.
            ResetClothing((RaycastCharacterController)controller);
        }
        else
        {
            // Any controller that is not a RaycastCharacterController takes this branch and is
            // cast to NewRaycastCharacterController. The clothing for this type goes through its
            // ClothingManager.
            DisableCharacterAbilities((NewRaycastCharacterController)controller);

            for (int i = 0; i < m_UnlockedAbilities.Count; i++)
            {
                SetCharacterAbility((Ability)m_UnlockedAbilities[i], (NewRaycastCharacterController)controller);
            }

            ResetClothing(((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ClothingManager>());
        }
        
    }

    //Method that sets the level unlocked
    public void UnlockLevel(int worldNumber, int levelNumber)
    {
        // The two flags record whether this call added anything new. Only a new addition updates
        // the "last unlocked" markers below.
        bool levelAdded = false;
        bool worldAdded = false;

        //Finds the world in the map, if already there it checks that the level was unlocked; adds it if not
        if (m_LevelsUnlocked.ContainsKey(worldNumber))
        {
            if (m_LevelsUnlocked[worldNumber].Contains(levelNumber) == false)
            {
                m_LevelsUnlocked[worldNumber].Add(levelNumber);
                levelAdded = true;
            }
        }
        //if the world wasn't found it's added to the map and the level is added to the list
        else
        {
            // A world becomes unlocked when its first level is unlocked. IsWorldUnlocked only
            // checks that the world key is present.
            m_LevelsUnlocked.Add(worldNumber, new List<int>());
            m_LevelsUnlocked[worldNumber].Add(levelNumber);
            worldAdded = true;
            levelAdded = true;
        }

        // Repeating an unlock clears the marker. For example, UnlockLevel(2, 1) on a fresh world
        // sets the last level to (2, 1) and the last world to 2, and calling it again sets both
        // markers to 0.
        if (levelAdded)
        {
            m_LastLevelUnlocked[0] = worldNumber;
            m_LastLevelUnlocked[1] = levelNumber;
        }
        else
        {
            m_LastLevelUnlocked[0] = 0;
            m_LastLevelUnlocked[1] = 0;
        }

        // After a call that adds no new world, this becomes 0, so IsLastWorldUnlocked(0) then
        // returns true.
        if (worldAdded)
        {
            m_LastWorldUnlocked = worldNumber;
        }
        else
        {
            m_LastWorldUnlocked = 0;
        }
    }

    //Method that determines if a world is unlocked
    public bool IsWorldUnlocked(int worldNumber)
    {
        return m_LevelsUnlocked.ContainsKey(worldNumber);
    }

    //Method that returns if a world is the last one unlocked
    public bool IsLastWorldUnlocked(int worldNumber)
    {
        return worldNumber == m_LastWorldUnlocked;
    }

    public int GetLastWorldUnlocked()
    {
        return m_LastWorldUnlocked;
    }

    //Method that returns if a world is the one being played
    public bool IsCurrentWorld(int worldNumber)
    {
        // Compares with the world half of the pair that SetCurrentLevel stored.
        return worldNumber == m_CurrentLevel[0];
    }

    //Method that determines if a level is unlocked
    public bool IsLevelUnlocked(int worldNumber, int levelNumber)
    {
        // The key check comes first, so asking about an unknown world returns false instead of
        // throwing.
        return (m_LevelsUnlocked.ContainsKey(worldNumber) && m_LevelsUnlocked[worldNumber].Contains(levelNumber));
    }

    //Method that returns if a level is the last unlocked
    public bool IsLastLevelUnlocked(int worldNumber, int levelNumber)
    {
        // True only for the level newly added by the most recent UnlockLevel call. A repeated
        // unlock resets the marker to (0, 0).
        return (m_LastLevelUnlocked[0] == worldNumber && m_LastLevelUnlocked[1] == levelNumber);
    }

    //Method that sets the current level
    public void SetCurrentLevel(int worldNumber, int levelNumber)
    {
        // This only records the pair. BeatCurrentLevel and the IsCurrent checks read it, and it is
        // not checked against the unlocked levels.
        m_CurrentLevel[0] = worldNumber;
        m_CurrentLevel[1] = levelNumber;
    }

    //Method that gets the current level
    public void GetCurrentLevel(out int worldNumber, out int levelNumber)
    {
        worldNumber = m_CurrentLevel[0];
        levelNumber = m_CurrentLevel[1];
    }

    //Method that sets the level as beaten
    public void BeatCurrentLevel()
    {
        // Marks whatever pair SetCurrentLevel last stored, so the current level must be set before
        // this is called. A level that is already beaten is not added a second time.
        if (m_LevelsBeaten.ContainsKey(m_CurrentLevel[0]))
        {
            if (m_LevelsBeaten[m_CurrentLevel[0]].Contains(m_CurrentLevel[1]) == false)
            {
                m_LevelsBeaten[m_CurrentLevel[0]].Add(m_CurrentLevel[1]);
            }
        }
        else
        {
            m_LevelsBeaten.Add(m_CurrentLevel[0], new List<int>());
            m_LevelsBeaten[m_CurrentLevel[0]].Add(m_CurrentLevel[1]);
        }
    }

    //Method that determines if a level is beaten
    public bool IsLevelBeaten(int worldNumber, int levelNumber)
    {
        return (m_LevelsBeaten.ContainsKey(worldNumber) && m_LevelsBeaten[worldNumber].Contains(levelNumber));
    }

    //Method that returns the number of levels that are beaten
    public int GetNumberOfLevelsBeaten()
    {
        // Sums the per-world list sizes. These lists hold no duplicates, so each beaten level is
        // counted once.
        int numberOfLevelsBeaten = 0;

        foreach (KeyValuePair<int, List<int>> world in m_LevelsBeaten)
        {
            numberOfLevelsBeaten += world.Value.Count;
        }

        return numberOfLevelsBeaten;
    }

    //Method that determines if a level is being played
    public bool IsCurrentLevel(int worldNumber, int levelNumber)
    {
        return (m_CurrentLevel[0] == worldNumber && m_CurrentLevel[1] == levelNumber);
    }

    //Property that gets a dictionary of the levels unlocked in each world
    public Dictionary<int, List<int>> GetUnlockedLevels()
    {
        // Returns the live dictionary, not a copy. Changes made by the caller alter the stored
        // progress directly and skip the last-unlocked markers.
        return m_LevelsUnlocked;
    }

    //Method that returns the progression player reached in a level
    public LevelProgression GetLevelProgression(int worldNumber, int levelNumber)
    {
        // A stored entry is returned by reference, so editing it changes the saved progression.
        // The fresh object made for a missing level is not stored, so edits to it are lost unless
        // it is passed to SetLevelProgression.
        if (m_LevelProgressions.ContainsKey(worldNumber) && m_LevelProgressions[worldNumber].ContainsKey(levelNumber))
        {
            return m_LevelProgressions[worldNumber][levelNumber];
        }
        else
        {
            return new LevelProgression();
        }
    }

    //Method that sets the level progression for a level
    public void SetLevelProgression(int worldNumber, int levelNumber, LevelProgression progression)
    {
        // Adds or replaces the entry, creating the world's inner map on first use. The object
        // passed in is stored itself, not copied.
        if (m_LevelProgressions.ContainsKey(worldNumber))
        {
            if (m_LevelProgressions[worldNumber].ContainsKey(levelNumber))
            {
                m_LevelProgressions[worldNumber][levelNumber] = progression;
            }
            else
            {
                m_LevelProgressions[worldNumber].Add(levelNumber, progression);
            }
        }
        else
        {
            m_LevelProgressions.Add(worldNumber, new Dictionary<int, LevelProgression>());
            m_LevelProgressions[worldNumber].Add(levelNumber, progression);
        }
    }

    //Method that sets the unlocked clothing element
    public void UnlockClothing(string clothingType, string clothingNumber)
    {
        // A type's first unlocked element is also worn at once. Later unlocks of the same type
        // leave the worn element alone, and repeating an element is ignored.
        if (m_ClothingUnlocked.ContainsKey(clothingType))
        {
            if (m_ClothingUnlocked[clothingType].Contains(clothingNumber) == false)
            {
                m_ClothingUnlocked[clothingType].Add(clothingNumber);
            }
        }
        else
        {
            m_ClothingUnlocked.Add(clothingType, new List<string>());
            m_ClothingUnlocked[clothingType].Add(clothingNumber);
            //automatically wears the clothing
            m_ClothingWorn.Add(clothingType, clothingNumber);
        }
    }

    //Method that determines if the clothing has been unlocked
    public bool IsClothingUnlocked(string clothingType, string clothingNumber)
    {
        // The key check comes first, so an unknown type returns false instead of throwing.
        return (m_ClothingUnlocked.ContainsKey(clothingType) && m_ClothingUnlocked[clothingType].Contains(clothingNumber));
    }

    //Property that gets a dictionary of unlocked clothing
    public Dictionary<string, List<string>> GetUnlockedClothing()
    {
        return m_ClothingUnlocked;
    }

    //Method that returns the number of clothing items acquired
    public int GetNumberOfItemsAcquired()
    {
        // The original items that ResetData unlocks under an empty string are counted too, so this
        // returns 5 right after a reset.
        int numberOfClothingItems = 0;

        foreach (KeyValuePair<string, List<string>> clothingElement in m_ClothingUnlocked)
        {
            numberOfClothingItems += clothingElement.Value.Count;
        }

        return numberOfClothingItems;
    }

    //Method that unlocks a comic page
    public void UnlockNewComicPage()
    {
        // The new page number is the current count, so pages are numbered 0, 1, 2 and so on
        // without gaps. After ResetData pages 0 and 1 exist.
        m_ComicPagesUnlocked.Add(m_ComicPagesUnlocked.Count);
    }

    //Method that returns whether or not a comic page has been unlocked
    public bool IsComicPageUnlocked(int comicPageNumber)
    {
        // Pages added only through UnlockNewComicPage are 0 to Count - 1, so any number in that
        // range passes.
        return m_ComicPagesUnlocked.Contains(comicPageNumber);
    }

    //Property that returns a list of unlocked comic pages
    public List<int> GetUnlockedComicPages()
    {
        // Returns the live list, not a copy.
        return m_ComicPagesUnlocked;
    }

    //Method that returns the number of comic pages unlocked
    public int GetNumberOfUnlockedComicPages()
    {
        return m_ComicPagesUnlocked.Count;
    }

    //Method that causes the character to wear a clothing element
    public void WearClothingElement(string clothingType, string elementNumber, RaycastCharacterController controller)
    {
        // Locked elements and unknown types are ignored, and neither the stored state nor the
        // visuals change. Otherwise the worn element is recorded first, because SetClothingElement
        // reads it from m_ClothingWorn.
        if (m_ClothingUnlocked.ContainsKey(clothingType) && m_ClothingUnlocked[clothingType].Contains(elementNumber))
        {
            //checks if the clothing type is already being worn
            if (m_ClothingWorn.ContainsKey(clothingType))
            {
                m_ClothingWorn[clothingType] = elementNumber;
            }
            //the type has not been worn, so it's added with the chosen element
            else
            {
                m_ClothingWorn.Add(clothingType, elementNumber);
            }

            SetClothingElement(clothingType, controller);
        }
    }

    //Method that changes the clothing element of a clown's character mesh
    private void SetClothingElement(string clothingType, RaycastCharacterController controller)
    {
        // Finds tagged objects across the whole scene and then keeps only the ones under this
        // controller. GetComponentInParent also checks the object itself.
        GameObject[] clothingElements = GameObject.FindGameObjectsWithTag(clothingType);

        // Faces are shown again before the children are scanned, so a face hidden for the Happy
        // Face returns when another head item is worn. ShowFaces acts on every Face-tagged object
        // in the scene, not just this controller's.
        if (clothingType == "Head")
        {
            ShowFaces(true);
        }

        foreach (GameObject clothingElement in clothingElements)
        {
            //make sure this is being set for the given controller
            if (clothingElement.GetComponentInParent<RaycastCharacterController>() != controller)
            {
                continue;
            }

            // Each child is shown or hidden by matching its name against the worn id. For example,
            // type "Head" with "HappyFace" worn keeps "Clown1:HeadHappyFace" and hides the other
            // head children. An empty id matches the plain "Clown1:Head".
            for (int i = 0; i < clothingElement.transform.childCount; i++)
            {
                GameObject element = clothingElement.transform.GetChild(i).gameObject;

                // The lookup needs clothingType to be a key in m_ClothingWorn, otherwise it throws
                // KeyNotFoundException. WearClothingElement and ResetClothing only pass types that
                // are keys.
                if (element.name == "Clown1:" + clothingType + m_ClothingWorn[clothingType])
                {
                    element.SetActive(true);

                    // An empty id is the original item, so it gets the chosen colour scheme's
                    // material, for example "Materials/Original".
                    if (m_ClothingWorn[clothingType] == string.Empty)
                    {
                        element.renderer.material = Resources.Load<Material>("Materials/" + m_SchemeOfOriginalClothing);
                    }
                    //when the Happy Face is being worn the smiley face is displayed instead of the regular face
                    else if (clothingType == "Head" && m_ClothingWorn[clothingType] == "HappyFace")
                    {
                        ShowFaces(false);
                    }
                }
                //the clothing is the original so its material needs to be added and it has no number
                else if (clothingType == "Body" && element.name == "Clown1:" + clothingType)
                {
                    element.SetActive(true);
                    element.renderer.material = Resources.Load<Material>("Materials/" + m_SchemeOfOriginalClothing);
                }
                else
                {
                    element.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Works like the RaycastCharacterController overload, but only objects under the given
    /// ClothingManager are changed.
    /// </summary>
    private void SetClothingElement(string clothingType, ClothingManager controller)
    {
        GameObject[] clothingElements = GameObject.FindGameObjectsWithTag(clothingType);

        if (clothingType == "Head")
        {
            ShowFaces(true);
        }

        foreach (GameObject clothingElement in clothingElements)
        {
            //make sure this is being set for the given controller
            if (clothingElement.GetComponentInParent<ClothingManager>() != controller)
            {
                continue;
            }

            for (int i = 0; i < clothingElement.transform.childCount; i++)
            {
                GameObject element = clothingElement.transform.GetChild(i).gameObject;

                // The lookup needs clothingType to be a key in m_ClothingWorn. ResetClothing only
                // passes such keys.
                if (element.name == "Clown1:" + clothingType + m_ClothingWorn[clothingType])
                {
                    element.SetActive(true);

                    // An empty id means the original item, which gets the current colour scheme's
                    // material.
                    if (m_ClothingWorn[clothingType] == string.Empty)
                    {
                        element.renderer.material = Resources.Load<Material>("Materials/" + m_SchemeOfOriginalClothing);
                    }
                    //when the Happy Face is being worn the smiley face is displayed instead of the regular face
                    else if (clothingType == "Head" && m_ClothingWorn[clothingType] == "HappyFace")
                    {
                        ShowFaces(false);
                    }
                }
                //the clothing is the original so its material needs to be added and it has no number
                else if (clothingType == "Body" && element.name == "Clown1:" + clothingType)
                {
                    element.SetActive(true);
                    element.renderer.material = Resources.Load<Material>("Materials/" + m_SchemeOfOriginalClothing);
                }
                else
                {
                    element.SetActive(false);
                }
            }
        }
    }

    //Shows or hides the renderers of every object tagged "Face", so a face hidden for the Happy Face comes back
    private static void ShowFaces(bool isVisible)
    {
        // Includes renderers on inactive children because of the true argument, so hidden parts
        // are switched too.
        foreach (GameObject face in GameObject.FindGameObjectsWithTag("Face"))
        {
            foreach (Renderer faceRenderer in face.GetComponentsInChildren<Renderer>(true))
            {
                faceRenderer.enabled = isVisible;
            }
        }
    }

    //Method that sets the clothing the character was last wearing
    private void ResetClothing(RaycastCharacterController controller)
    {
        // SetClothingElement only reads m_ClothingWorn, which keeps this foreach over its keys
        // valid. Changing the dictionary inside the loop would throw.
        foreach (string clothingType in m_ClothingWorn.Keys)
        {
            SetClothingElement(clothingType, controller);
        }
    }

    //Method that sets the clothing the character was last wearing
    public void ResetClothing(ClothingManager clothingManager)
    {
        // Reapplies every worn type under the given ClothingManager. The dictionary must not
        // change during the loop.
        foreach (string clothingType in m_ClothingWorn.Keys)
        {
            SetClothingElement(clothingType, clothingManager);
        }
    }

    //Method that chooses the color scheme for the original clothing
    public void ChooseClothingScheme(string schemeName, MonoBehaviour controller)
    {
        // Only an unlocked scheme that differs from the current one is applied, so choosing the
        // same scheme again does nothing. The controller is only used after that check passes.
        if (m_SchemeOfOriginalClothing != schemeName && m_ColorSchemesUnlocked.Contains(schemeName))
        {
            m_SchemeOfOriginalClothing = schemeName;

            //need to reset the clothing in cases where the original clothing was replaced
            if (controller is RaycastCharacterController)
            {
                ResetClothing((RaycastCharacterController)controller);
            }
            else
            {
                ResetClothing(((NewRaycastCharacterController)controller).ComponentCache.RetrieveComponent<ClothingManager>());
            }
        }
    }

    //Method that unlocks a new color scheme
    public void UnlockClothingScheme(string schemeName)
    {
        // Duplicates are skipped, so each scheme name appears once.
        if (m_ColorSchemesUnlocked.Contains(schemeName) == false)
        {
            m_ColorSchemesUnlocked.Add(schemeName);
        }
    }

    //Method that determines if a clothing scheme is unlocked
    public bool IsClothingSchemeUnlocked(string clothingSchemeName)
    {
        return (m_ColorSchemesUnlocked.Contains(clothingSchemeName));
    }

    //Property that gets the list of unlocked clothing schemes
    public List<string> GetClothingSchemesUnlocked()
    {
        return m_ColorSchemesUnlocked;
    }

    //Method that adds time spent playing to the timer
    public void AddTimeSpent(float deltaTime)
    {
        // Adds the given amount, with no clamping, to the running total that is saved with the
        // profile.
        m_TimeSpent += deltaTime;
    }

    //Method that returns the time spent playing
    public float GetTimeSpent()
    {
        return m_TimeSpent;
    }

    //Method that flips the page
    public void FlipPage(int numberOfPagesToFlip)
    {
        // Moves by the given step, which may be negative, and keeps the result within the unlocked
        // pages. For example, with 2 pages at page 0, a step of 5 gives 5, which clamps to 1, and
        // a step of -3 from page 1 gives -2, which clamps to 0.
        m_LastPageRead += numberOfPagesToFlip;
        m_LastPageRead = Mathf.Clamp(m_LastPageRead, 0, m_ComicPagesUnlocked.Count - 1);
    }

    //Method that gets the last page that was read
    public int GetLastPageRead()
    {
        return m_LastPageRead;
    }

    //Method that saves the game data
    public void SaveData(string profileName)
    {
        // The container receives references to the live collections, not copies.
        // m_LastLevelUnlocked, m_LastWorldUnlocked, m_MaxHealth and m_ProfileName are not written,
        // so they are not part of the saved data.
        SaveGameData gameData = new SaveGameData();

        gameData.m_ClothingUnlocked = m_ClothingUnlocked;
        gameData.m_ClothingWorn = m_ClothingWorn;
        gameData.m_ColorSchemesUnlocked = m_ColorSchemesUnlocked;
        gameData.m_ComicPagesUnlocked = m_ComicPagesUnlocked;
        gameData.m_LastPageRead = m_LastPageRead;
        gameData.m_LevelsUnlocked = m_LevelsUnlocked;
        gameData.m_LevelsBeaten = m_LevelsBeaten;
        gameData.m_CurrentLevel = m_CurrentLevel;
        gameData.m_NumberOfCoins = m_NumberOfCoins;
        gameData.m_TotalNumberOfCoinsCollected = m_TotalNumberOfCoinsCollected;
        gameData.m_PlayerMaxHealth = m_PlayerMaxHealth;
        gameData.m_SchemeOfOriginalClothing = m_SchemeOfOriginalClothing;
        gameData.m_UnlockedAbilities = m_UnlockedAbilities;
        gameData.m_TimeSpent = m_TimeSpent;
        gameData.m_LevelProgressions = m_LevelProgressions;

        // The path is relative and built from the profile name, for example "/aliceGameData.bin".
        // LoadData builds the same string, so both use the same file.
        SaveLoadGameData.currentFilePath = "/" + profileName + "GameData.bin";
        SaveLoadGameData.Save(gameData);
    }

    //Method that loads the game data
    public void LoadData(string profileName)
    {
        // The out argument replaces this object with whatever Load produces.
        SaveGameData gameData = new SaveGameData();
        SaveLoadGameData.currentFilePath = "/" + profileName + "GameData.bin";
        SaveLoadGameData.Load(out gameData);

        // The stored ability list is used as the sign that Load filled the container. If it is
        // null, every field, including the profile name, keeps its current value.
        if (gameData.m_UnlockedAbilities != null)
        {
            m_ClothingUnlocked = gameData.m_ClothingUnlocked;
            m_ClothingWorn = gameData.m_ClothingWorn;
            m_ColorSchemesUnlocked = gameData.m_ColorSchemesUnlocked;
            m_ComicPagesUnlocked = gameData.m_ComicPagesUnlocked;
            m_LastPageRead = gameData.m_LastPageRead;
            // The last-unlocked markers are not restored, so they keep whatever values they had
            // before the load.
            m_LevelsUnlocked = gameData.m_LevelsUnlocked;
            m_LevelsBeaten = gameData.m_LevelsBeaten;
            m_CurrentLevel = gameData.m_CurrentLevel;
            m_NumberOfCoins = gameData.m_NumberOfCoins;
            m_TotalNumberOfCoinsCollected = gameData.m_TotalNumberOfCoinsCollected;
            m_PlayerMaxHealth = gameData.m_PlayerMaxHealth;
            m_SchemeOfOriginalClothing = gameData.m_SchemeOfOriginalClothing;
            m_UnlockedAbilities = gameData.m_UnlockedAbilities;
            m_TimeSpent = gameData.m_TimeSpent;
            m_LevelProgressions = gameData.m_LevelProgressions;
            m_ProfileName = profileName;
        }
    }

    //Method that deletes save game data
    public void DeleteData(string profileName)
    {
        // The same file SaveData and LoadData use. Deleting also resets all in-memory progress to
        // defaults.
        SaveLoadGameData.Delete(Application.persistentDataPath + "/" + profileName + "GameData.bin");
        // ResetData also clears m_ProfileName and then builds the same starting profile that a new
        // instance gets.
        ResetData();
    }

    //Method that resets the player data back to default levels
    private void ResetData()
    {
        // New collections are created rather than cleared, so lists or dictionaries handed out
        // earlier by the getters or SaveData no longer affect this object.
        m_UnlockedAbilities = new List<int>();
        // The starting maximum equals the limit, so UnlockAdditionalHeart can only refill health
        // until m_MaxHealth is raised.
        m_PlayerMaxHealth = 3;
        m_MaxHealth = 3;
        m_NumberOfCoins = 0;
        m_TotalNumberOfCoinsCollected = 0;
        m_LevelsUnlocked = new Dictionary<int, List<int>>();
        m_LevelsBeaten = new Dictionary<int, List<int>>();
        m_CurrentLevel = new int[2];
        m_LastLevelUnlocked = new int[2];
        m_ComicPagesUnlocked = new List<int>();
        m_LastPageRead = 0;
        m_ClothingUnlocked = new Dictionary<string, List<string>>();
        m_ClothingWorn = new Dictionary<string, string>();
        m_ColorSchemesUnlocked = new List<string>();
        m_SchemeOfOriginalClothing = "Original";
        m_TimeSpent = 0;
        m_LevelProgressions = new Dictionary<int, Dictionary<int, LevelProgression>>();
        m_ProfileName = string.Empty;

        // Each type gets its original item under an empty id. Because each type is new here,
        // UnlockClothing also marks that item as worn.
        UnlockClothing("Body", string.Empty);
        UnlockClothing("Face", string.Empty);
        UnlockClothing("Head", string.Empty);
        UnlockClothing("Hand", string.Empty);
        UnlockClothing("Shoes", string.Empty);
        UnlockClothingScheme("Original");
        // The scheme was set to "Original" above, so the inequality check fails and the null
        // controller is never used.
        ChooseClothingScheme("Original", null);
        // UnlockLevel sets the last unlocked level to (1, 1) and the last world to 1. The current
        // level is then set to the same pair.
        UnlockLevel(1, 1);
        m_CurrentLevel[0] = 1;
        m_CurrentLevel[1] = 1;
        // Unlocks pages 0 and 1, and reading starts at page 0.
        UnlockNewComicPage();
        UnlockNewComicPage();
        m_LastPageRead = 0;
    }
}
