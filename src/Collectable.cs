using UnityEngine;
using System;

/// <summary>
/// Per-item settings kept on the Collectable. Which fields are used depends on m_CollectableType.
/// </summary>
[Serializable]    
public class CollectableInfo
{
    /// <summary>
    /// The type of the collectable
    /// </summary>
    public Collectable.CollectableType m_CollectableType = Collectable.CollectableType.e_Coin;

    /// <summary>
    /// The number of coins that the item is worth
    /// </summary>
    public int m_NumberOfCoins = 0;
    
    /// <summary>
    /// What type of ability does it represent
    /// </summary>
    public GameData.Ability m_AbilityType;
    
    /// <summary>
    /// The price of the collectable when it's in the store
    /// </summary>
    public int m_Price = 0;
    
    /// <summary>
    /// The accessory type
    /// </summary>
    public string m_AccessoryType;
    
    /// <summary>
    /// The name of the particular accessory being granted - these categories can be extended in the pause manager accordingly if needed
    /// </summary>
    public string m_AccessoryName;
    
    /// <summary>
    /// The name of the clothing scheme this item represents. Clothing schemes combine texture changes and accessory changes into one flag / PlayerPrefs setting
    /// </summary>
    public string m_ClothingSchemeName;
    
    /// <summary>
    /// The name of the texture resolved for this collectable
    /// </summary>
    [HideInInspector]
    public string m_TextureName = string.Empty;

    /// <summary>
    /// The piece of a puzzle that the item will grant
    /// </summary>
    public int m_ComicBookPagePiece = 0;
    
    /// <summary>
    /// Used for the heart collectable - how much health it will give
    /// </summary>
    public int m_HealthRegained = 1;

    // We need to make it serialisable so we create the alternative vec3 object
    public Vector3Serializer m_Scale = Vector3Serializer.One;
}

/// <summary>
/// Plain x/y/z holder for the scale that SetObjectVisible restores onto the parent. A default
/// struct is (0,0,0), so fields start from One to get (1,1,1).
/// </summary>
[Serializable]
public struct Vector3Serializer
{
    /// <summary>
    /// Copies the three components, so later changes to the source vector are not seen here.
    /// </summary>
    public void Fill(Vector3 v3)
    {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }
    // get the vector whenever i need it
    public Vector3 V3 { get { return new Vector3(x, y, z); } }

    // initial configuration
    public static Vector3Serializer One { get { Vector3Serializer v = new Vector3Serializer(); v.Fill(Vector3.one); return v; } }

    public float x;
    public float y;
    public float z;
}


/// <summary>
/// Payload for both collection events. Start creates one for each event, and GetCollected fills
/// m_Hero before each send.
/// </summary>
public class CollectableEventData : GameEventData
{
    /// <summary>
    /// The collectable that is reporting the event
    /// </summary>
    public Collectable m_Collectable = null;
    
    /// <summary>
    /// The player that triggered the event
    /// </summary>
    public MonoBehaviour m_Hero = null;
}

/// <summary>
/// A pickup the player touches. Collection happens in two steps. GetCollected sends
/// e_ItemCollected. CollectionComplete then hides the item and sends e_ItemCollectionComplete.
/// </summary>
public class Collectable : QuestObject
{
    public enum CollectableType
    {
        e_Coin,
        e_Ability,
        e_Health,       // Gives you health back to the health cap
        e_HealthBoost,  // Gives you more health, raises the health cap
        e_Accessory,
        e_ClothingScheme,
        e_ComicBookPage
    }
    
    /// <summary>
    /// The data pertaining to the item
    /// </summary>
    public CollectableInfo m_CollectableInfo;
    
    /// <summary>
    /// Whether or not the collectable has been collected
    /// </summary>
    [HideInInspector]
    public bool m_HasBeenCollected = false;
	
	private LevelProgressionManager m_LevelProgressionManager;
	
	public GameObject m_ItemPriceLabelPrefab;
	private GameObject m_ItemPriceLabel;
	
    public GameObject coinEffect;
	public GameObject m_ConstantCoinEffect;
	public bool instantiateCoinEffect;
    public GameObject destroyThis;

    public AudioClip impact;

    /// <summary>
    /// Seconds the hidden item stays active after collection before it or its parent is disabled.
    /// At 0 or below the timer never starts, so the object stays active while hidden.
    /// </summary>
    public float m_LifeTimeWhenCollected = 1f;
    
    /// <summary>
    /// The delay before the collectable gets removed after it has been collected
    /// </summary>
    private float m_LifeTimer = 0f;

    private CollectableParent m_Parent = null;

    /// <summary>
    /// Lets ResetCollectible run once on the first Update. It is never set back, so re-enabling the
    /// object does not repeat the reset.
    /// </summary>
    private bool m_CollectableReset = false;

	private EventManager m_EventManager;
    private GameEvent m_CollectionEvent;
    private GameEvent m_CollectionCompleteEvent;
    
    
    private ColliderObjectsManager m_ColliderObjectsManager;
    
    private CustomAudioSource m_AudioSource = null;
    
    /// <summary>
    /// The player that collected this item
    /// </summary>
    private MonoBehaviour m_Player = null;
    private HitBox m_PlayerHitBox;
    /// <summary>
    /// Whether or not the player is inside the triggerbox
    /// </summary>
    private bool m_PlayerInside = false;
    /// <summary>
    /// Whether or not the player is allowed to collect this item - currently this is used in the store manager to block the item from being collected
    /// </summary>
    public bool CanBeCollected {get;set;}
    
#region native_unity
	/// <summary>
	/// Clears trigger state so a re-enabled item does not collect with a hit box left from before
	/// it was disabled.
	/// </summary>
	private void OnEnable()
	{
        m_PlayerInside = false;
        m_PlayerHitBox = null;
	}
	
	private void Start() 
    {
		// Grab the event manager and collectable manager objects so we can cache the references
		m_EventManager = EventManager.Instance;
        m_ColliderObjectsManager = ColliderObjectsManager.Instance;
		m_LevelProgressionManager = LevelProgressionManager.Instance;

        m_AudioSource = GetComponent<CustomAudioSource>();

		// Create instances of the public events so we can minimise garbage collection
		m_CollectionEvent = new GameEvent();
		m_CollectionEvent.m_Type = GameEventType.e_ItemCollected;
		
		CollectableEventData collectEvent = new CollectableEventData();
		collectEvent.m_Collectable = this;
		m_CollectionEvent.m_Data = collectEvent;
		
		m_CollectionCompleteEvent = new GameEvent();
		m_CollectionCompleteEvent.m_Type = GameEventType.e_ItemCollectionComplete;
		
		CollectableEventData collectCompleteEvent = new CollectableEventData();
		collectCompleteEvent.m_Collectable = this;
		m_CollectionCompleteEvent.m_Data = collectCompleteEvent;
		
        // Only a CollectableParent on the direct parent is used. Without one, Update disables this
        // object itself when the lifetime runs out.
        if (transform.parent != null)
        {
            m_Parent = transform.parent.GetComponent<CollectableParent>();
        }
        // Update the texture if it's an ability or an accessory
        if (m_CollectableInfo.m_CollectableType != Collectable.CollectableType.e_Coin &&
            m_CollectableInfo.m_CollectableType != Collectable.CollectableType.e_Health)
        {
            string textureName = string.Empty;
            switch (m_CollectableInfo.m_CollectableType)
            {
                case Collectable.CollectableType.e_Ability:
                {
                    switch (m_CollectableInfo.m_AbilityType)
                    {
                        case GameData.Ability.e_Balloon:
                            textureName = "Balloon";
                            break;
                        case GameData.Ability.e_BiggerBalloon:
                            textureName = "BiggerBalloon";
                            break;
                        case GameData.Ability.e_Climb:
                            textureName = "Climb";
                            break;
                        case GameData.Ability.e_Crouch:
                            textureName = "Crouch";
                            break;
                        case GameData.Ability.e_DoubleJump:
                            textureName = "DoubleJump";
                            break;
                        case GameData.Ability.e_Jump:
                            textureName = "Jump";
                            break;
                        case GameData.Ability.e_JumpOffEnemy:
                            textureName = "JumpOffEnemy";
                            break;
                        case GameData.Ability.e_LedgeHang:
                            textureName = "LedgeHang";
                            break;
                        case GameData.Ability.e_PushPull:
                            textureName = "PushPull";
                            break;
                        case GameData.Ability.e_Run:
                            textureName = "Run";
                            break;
                        case GameData.Ability.e_Slide:
                            textureName = "Slide";
                            break;
                        case GameData.Ability.e_SlopeSlide:
                            textureName = "SlopeSlide";
                            break;
                        case GameData.Ability.e_WallJump:
                            textureName = "WallJump";
                            break;
                        case GameData.Ability.e_HeadButt:
                            textureName = "HeadButt";
                            break;
                    }
                }
                break;
                case Collectable.CollectableType.e_Accessory:
                {
                    // Joined with no separator, so type "Hat" and name "Red" give "HatRed".
                    textureName = m_CollectableInfo.m_AccessoryType + m_CollectableInfo.m_AccessoryName;
                    break;
                }
                case Collectable.CollectableType.e_ClothingScheme:
                {
                    // The scheme name gets the suffix, so "Blue" gives "BlueClown".
                    textureName = m_CollectableInfo.m_ClothingSchemeName + "Clown";
                    break;
                }
                case Collectable.CollectableType.e_Coin:
                    break;
                case Collectable.CollectableType.e_Health:
                    break;
                case Collectable.CollectableType.e_HealthBoost:
                {
                    textureName = "HeartItem";
                    break;
                }
                case Collectable.CollectableType.e_ComicBookPage:
                {
                    // Piece 3 gives "Puzzle3", loaded below as "Textures/Puzzle3".
                    textureName = "Puzzle" + m_CollectableInfo.m_ComicBookPagePiece;
                    break;
                }
            }

            // If it's a page of a puzzle that doesn't count towards the level completion but counts towards the player completion
            if (m_CollectableInfo.m_CollectableType != CollectableType.e_ComicBookPage)
            {
                // Only ability, accessory, clothing scheme and health-boost items reach this
                // point, so coins and health are never counted here. Coins are counted through
                // RegisterCoinInProgression.
                m_LevelProgressionManager.IncrementItemNumberInLevel();
            }
            
            m_CollectableInfo.m_TextureName = textureName;
            
            // transform.parent is dereferenced, so every item type except coin and health must
            // have a parent with a renderer.
            transform.parent.gameObject.renderer.material.mainTexture = Resources.Load<Texture>("Textures/" + textureName);
			
			// A label is created only for priced items with a prefab set. It needs a scene object
			// named "HUD", and SetObjectVisible hides it along with the item.
			if(m_CollectableInfo.m_Price!=0 && m_ItemPriceLabelPrefab != null){
				// instantiate the item price label
				m_ItemPriceLabel = (GameObject)Instantiate(m_ItemPriceLabelPrefab, Vector3.zero, Quaternion.identity);
				m_ItemPriceLabel.transform.parent = GameObject.Find("HUD").transform;
				m_ItemPriceLabel.transform.localPosition = Vector3.zero;
				m_ItemPriceLabel.GetComponent<ItemPriceLabel>().SetItem(this);
			}
        }


		// Registers the coin effect with the pool at 5 instances, so CollectionComplete can take
		// one from it.
		ObjectPool.Instance.RegisterPrefab (coinEffect, 5);

        // The auto-property is false until this runs, so nothing can be collected before Start.
        CanBeCollected = true;
	}

    private void Update()
    {
        // If the player is inside the trigger box then get collected
        if (m_PlayerInside && m_PlayerHitBox != null)
        {
            // Called every frame while the player is inside. The collection event repeats until
            // CollectionComplete sets m_HasBeenCollected.
            GetCollected(m_PlayerHitBox);
        }
        
        // It's hacky, and you probably shouldn't do this, but it should work in this situation
        // because multiple events are fired at the same time and with a variety of parameter configurations
        if (!m_CollectableReset)
        {
            m_CollectableReset = true;
            // ResetCollectible does nothing while m_LevelProgressionManager is null, and Start
            // assigns it before any Update.
            ResetCollectible();
        }
        
        // If the parent is not null and the parent is set to colliding with the player and the player hitbox is not null, me that we can then get collected
        if (m_Parent != null && m_Parent.m_CollidesWithPlayer && m_Parent.m_PlayerHitBox != null)
        {
            GetCollected(m_Parent.m_PlayerHitBox);
        }
        
        if (m_LifeTimer > 0)
        {
            m_LifeTimer -= RaycastCharacterController.FrameTime;
            // Once the lifetimer hits 0 then permanently remove ourselves
            if (m_LifeTimer <= 0)
            {
                // If we have a parent then disable our parent, otherwise disable us
                if (m_Parent != null)
                {
                    m_Parent.gameObject.SetActive(false);
                }
                else
                {
					gameObject.SetActive(false);
                }
            }
        }
    }
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
            // Without the manager no hit box is found, so the player can pass through without
            // collecting.
            if (m_ColliderObjectsManager != null)
            {
                m_PlayerHitBox = m_ColliderObjectsManager.GetColliderComponent<HitBox>(other);
                if (m_PlayerHitBox != null)
                {
                    m_PlayerInside = true;
                }
            }
		}
	}

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The hit box is kept, but Update requires both values, so collecting stops.
            m_PlayerInside = false;
        }
    }
#endregion

#region collectable_code
    /// <summary>
    /// Get collected
    /// 
    /// Determines what should happen when the hero collects this item - sends a message to the event system - for now e_ItemCollected is used
    /// since there is a singular effect depending on what item you collect so we can listen out for this event anywhere else in the application
    /// 
    /// </summary>
    private void GetCollected(HitBox collector)
    {
        // Both event objects are reused, so m_Hero is overwritten on every call.
        if (!m_HasBeenCollected && CanBeCollected)
        {
            // Keep a reference to the player for use later, if needed
            m_Player = collector.Hero;

            // If it has then send a message to the event manager to declare that this item has been picked up - it's up to other listener objects to decide what to do
            (m_CollectionEvent.m_Data as CollectableEventData).m_Hero = collector.Hero;
            
            // This only announces the pickup. The item stays visible and collectable until
            // CollectionComplete runs.
            m_EventManager.SendEvent(m_CollectionEvent);
            
            (m_CollectionCompleteEvent.m_Data as CollectableEventData).m_Hero = collector.Hero;
            // This time we need to store the player data for the gameobject that has collided with the item so we can find the correct facing related to the item itself.
        }
    }

    /// <summary>
    /// Collection complete - this is called by event delegate method - after all items have done their thing, then it runs the final code to declare it has been collected.
    /// </summary>
    public void CollectionComplete()
    {
        if (coinEffect != null)
        {
            ObjectPool.Instance.Instantiate (coinEffect, transform.position, Quaternion.identity);
        }
        // Hidden before the flag is set and the complete event is sent, so
        // e_ItemCollectionComplete listeners see it already gone.
        SetObjectVisible(false);
        
        // Check that we've got our audio source before we play the sound
        if (m_AudioSource != null)
        {
            m_AudioSource.PlayOneShot(impact);
        }
        
        if (m_Player is RaycastCharacterController)
        {
            (m_Player as RaycastCharacterController).CollectItem();
        }

        // Set before the timer starts and the complete event is sent. From here GetCollected
        // ignores the item until a reset clears the flag.
        m_HasBeenCollected = true;
        m_LifeTimer = m_LifeTimeWhenCollected;

        m_EventManager.SendEvent(m_CollectionCompleteEvent);
    }

    public void CollectionAborted()
    {

    }
    /// <summary>
    /// Sets the object to be visible / invisible based on the parameter passed in
    /// </summary>
    /// <param name="isVisible">If set to <c>true</c> is visible.</param>
    private void SetObjectVisible(bool isVisible)
    {
		if(m_ItemPriceLabel!=null){
			m_ItemPriceLabel.SetActive(isVisible);
		}
		
        Vector3 localScale = Vector3.zero;
        // The collider is always disabled first and re-enabled only when shown, so a hidden item
        // cannot trigger again.
        collider.enabled = false;
        if (m_ConstantCoinEffect)
        {
			m_ConstantCoinEffect.SetActive (isVisible);
        }
        
        // If the item is supposed to be visible, then scale the object back to its' original
        if (isVisible)
        {
            // Restores m_Scale, not the parent's scene scale. The default is (1,1,1).
            localScale = m_CollectableInfo.m_Scale.V3;
            collider.enabled = true;
        }
        
        // If we have a parent, set the scale of the parent accordingly
        if (transform.parent != null)
        {
            // Shrinking to zero happens only through the parent. Without one, the item stays drawn
            // at full size and only loses its collider.
            transform.parent.localScale = localScale;
        }
    }
#endregion
#region reset
    /// <summary>
    /// Resets the collectible - specifically used for abilities and accessories
    /// </summary>
    public void ResetCollectible()
    {
        // Does nothing until Start has cached the manager.
        if (m_LevelProgressionManager != null)
        {
            m_HasBeenCollected = false;
            gameObject.SetActive(true);
            // Coins and health only get the flag cleared and the object activated. Their
            // visibility is left as it was.
            if (m_CollectableInfo.m_CollectableType == Collectable.CollectableType.e_Ability || 
                m_CollectableInfo.m_CollectableType == Collectable.CollectableType.e_Accessory || 
                m_CollectableInfo.m_CollectableType == Collectable.CollectableType.e_ClothingScheme || 
                m_CollectableInfo.m_CollectableType == Collectable.CollectableType.e_HealthBoost)
            {
                // If we've already tagged the item as collected in one of the u_ files, then we've no need to make it visible. 
                if (m_LevelProgressionManager.ContainsItem(m_CollectableInfo))
                {
                    // Set the object to be invisible and disable the parent collectable so it doesn't get moved any further
                    SetObjectVisible(false);
                    // Disabling the parent also deactivates this child.
                    if (m_Parent)
                    {
                        m_Parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    SetObjectVisible(true);
                }
            }
            else if (m_CollectableInfo.m_CollectableType == Collectable.CollectableType.e_ComicBookPage)
            {
                // Pages are checked by piece number against TemporaryPuzzlePieces instead of
                // ContainsItem.
                if (m_LevelProgressionManager.TemporaryPuzzlePieces.Contains(m_CollectableInfo.m_ComicBookPagePiece))
                {
                    SetObjectVisible(false);
                    if (m_Parent)
                    {
                        m_Parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    SetObjectVisible(true);
                }
            }
        }
    }

    /// <summary>
    /// Always shows the item again, whatever the progression manager holds.
    /// </summary>
    public void ResetCollectibleForPooling ()
    {
        m_HasBeenCollected = false;
        gameObject.SetActive(true);
        SetObjectVisible(true);
    }

    /// <summary>
    /// Only coins add to the level total, by m_NumberOfCoins each, so a 5-coin item adds 5. This
    /// may run before Start, so the manager is fetched here when missing.
    /// </summary>
    public void RegisterCoinInProgression()
    {
        if (m_CollectableInfo.m_CollectableType == CollectableType.e_Coin)
        {
            if (m_LevelProgressionManager == null)
            {
                m_LevelProgressionManager = LevelProgressionManager.Instance;
            }
            m_LevelProgressionManager.IncrementNumberOfCoinsInLevel(m_CollectableInfo.m_NumberOfCoins);
        }
    }
#endregion
}
