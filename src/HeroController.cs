/*
 * Keeps one scene-wide instance that maps hero CharacterName values to Resources paths and spawns
 * or adopts the primary and secondary hero. Awake builds the map from the inspector list, so it
 * must run before any InstantiateHeroes call. Spawning destroys earlier instances, loads both
 * prefabs and parents them. FollowUpInstantiation then makes the primary active and the secondary
 * inactive, and writes the real hero names back to static choices that outlive the controller
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroController : MonoBehaviour {

	//INSPECTOR
    [System.Serializable]
    public class HeroResourceList
    {
        /// <summary>
        /// One inspector row: a hero and the Resources path its prefab loads from.
        /// </summary>
        public Character.CharacterName HeroName;
        public string ResourceName;
    }

    public HeroResourceList[] ResourceList;
    //END

    //SINGLETON
    private static HeroController m_instance;

    public static HeroController Instance
    {
        get
        {
            return m_instance;
        }
    }
    //END SINGLETON

    //EXTERN INTERACTION
    //Our map that links our CharacterName enum to emory resources
    private Dictionary<Character.CharacterName, string> m_heroResourceMap;

    /// <summary>
    /// These are static, so the chosen heroes persist across controller instances and scene loads;
    /// the defaults apply until something sets them.
    /// </summary>
    private static Character.CharacterName m_primaryHero = Character.CharacterName.Mordecai;
    private static Character.CharacterName m_secondaryHero = Character.CharacterName.Rigby;

    //The instances of the active/inactive heroes.
    private GameObject m_primaryHeroInstance;
    private GameObject m_secondaryHeroInstance;

    public static Character.CharacterName PrimaryHero
    {
        get
        {
            return m_primaryHero;
        }
        set
        {
            m_primaryHero = value;
        }
    }

    public static Character.CharacterName SecondaryHero
    {
        get
        {
            return m_secondaryHero;
        }
        set
        {
            m_secondaryHero = value;
        }
    }

    public GameObject PrimaryHeroInstance
    {
        get
        {
            return m_primaryHeroInstance;
        }
    }

    public GameObject SecondaryHeroInstance
    {
        get
        {
            return m_secondaryHeroInstance;
        }
    }
    //END

    //Singleton behaviour
    void Awake()
    {
        if (m_instance != null)
        {
            // Destroy(this) removes only this duplicate component and leaves its GameObject in
            // place.
            Destroy(this);
            return;
        }

        m_instance = this;

        //We check to see if our resources are valid.
        if(ResourceList == null || ResourceList.Length < 2)
        {
            // A short list is only logged. A hero missing from the map later throws
            // KeyNotFoundException in InstantiateHeroes.
            Debug.Log("Hero prefab map @ HeroController is invalid. Please recheck.");
        }

        m_heroResourceMap = new Dictionary<Character.CharacterName, string>();

        for (int i = 0; i < ResourceList.Length; i++)
        {
            HeroResourceList l_resourceList = ResourceList[i];

            // Uses indexer assignment, so for a duplicate HeroName the last row wins.
            m_heroResourceMap[l_resourceList.HeroName] = l_resourceList.ResourceName;
        }
    }

    void OnDestroy()
    {
        // Only the registered instance clears the slot; a removed duplicate leaves it.
        if (m_instance == this) m_instance = null;
    }
    //END

    //SPAWNING
    public bool ForceHeroes;
    public Character.CharacterName ForcedPrimaryHero = Character.CharacterName.Mordecai;
    public Character.CharacterName ForcedSecondaryHero = Character.CharacterName.Rigby;

    public void InstantiateHeroes()
    {
        // Spawns the heroes under this controller's parent, each at its prefab's own position.
        InstantiateHeroes(this.transform.parent);
    }

    public void InstantiateHeroes(Transform p_parent)
    {
        // Previous heroes are destroyed first, and Unity defers the actual destruction to the end
        // of the frame.
        Destroy(m_primaryHeroInstance);
        Destroy(m_secondaryHeroInstance);

        // ForceHeroes overwrites the static choices with the inspector values, so they also stick
        // for later spawns.
        if(ForceHeroes)
        {
            PrimaryHero = ForcedPrimaryHero;
            SecondaryHero = ForcedSecondaryHero;
        }

        Object l_primaryHeroPrefab = Resources.Load(m_heroResourceMap[PrimaryHero]);
        Object l_secondaryHeroPrefab = Resources.Load(m_heroResourceMap[SecondaryHero]);

        m_primaryHeroInstance = Instantiate(l_primaryHeroPrefab) as GameObject;
        m_secondaryHeroInstance = Instantiate(l_secondaryHeroPrefab) as GameObject;

        m_primaryHeroInstance.transform.parent = p_parent;
        m_secondaryHeroInstance.transform.parent = p_parent;

        FollowUpInstantiation();
    }

    public void InstantiateHeroes(Transform p_parent, Vector3 p_spawnPosition)
    {
        Destroy(m_primaryHeroInstance);
        Destroy(m_secondaryHeroInstance);

        if (ForceHeroes)
        {
            PrimaryHero = ForcedPrimaryHero;
            SecondaryHero = ForcedSecondaryHero;
        }

        Object l_primaryHeroPrefab = Resources.Load(m_heroResourceMap[PrimaryHero]);
        Object l_secondaryHeroPrefab = Resources.Load(m_heroResourceMap[SecondaryHero]);

        m_primaryHeroInstance = Instantiate(l_primaryHeroPrefab, p_spawnPosition, Quaternion.identity) as GameObject;
        // Both heroes spawn at the same point with no rotation.
        m_secondaryHeroInstance = Instantiate(l_secondaryHeroPrefab, p_spawnPosition, Quaternion.identity) as GameObject;

        m_primaryHeroInstance.transform.parent = p_parent;
        m_secondaryHeroInstance.transform.parent = p_parent;

        FollowUpInstantiation();
    }

    private void FollowUpInstantiation()
    {
        // Only the primary starts active; the secondary's input handlers return early until
        // something sets IsActive.
        m_primaryHeroInstance.GetComponent<Hero>().IsActive = true;
        m_secondaryHeroInstance.GetComponent<Hero>().IsActive = false;

        //We store the names of the instantiated heroes.
        PrimaryHero = m_primaryHeroInstance.GetComponent<Hero>().SelfCharacterName;
        // The names are read back from each spawned Hero, so the statics match what is actually in
        // the scene, including after SetHeroes.
        SecondaryHero = m_secondaryHeroInstance.GetComponent<Hero>().SelfCharacterName;

        //We need to set the exSprite Sprite render camera to maintain the ability to add static UI elements.
        exSprite[] l_sprite = m_primaryHeroInstance.GetComponentsInChildren<exSprite>(true);

        // Inactive children are included, so sprites that are enabled later also render with the
        // UI camera.
        foreach (exSprite l_child in l_sprite)
        {
            l_child.renderCamera = UICamera.mainCamera;
        }

        l_sprite = m_secondaryHeroInstance.GetComponentsInChildren<exSprite>(true);

        foreach (exSprite l_child in l_sprite)
        {
            l_child.renderCamera = UICamera.mainCamera;
        }
    }

    public void SetHeroes(Hero p_primary, Hero p_secondary)
    {
        // Adopts existing heroes without destroying the old instances or consulting ResourceList.
        m_primaryHeroInstance = p_primary.gameObject;
        m_secondaryHeroInstance = p_secondary.gameObject;

        FollowUpInstantiation();
    }
    //END
}
