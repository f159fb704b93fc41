/*
 * Drives one skinned humanoid built from a prefab whose child renderers are named parts such as
 * "pelo-2", where the text before the first hyphen is the part type. Start queues the
 * TryLoadCharacter coroutine. It waits for Config, may fetch an asset bundle, instantiates the
 * prefab, indexes its renderers and material names, then applies a saved, random or default outfit
 * and starts idling. The show calls end in DoShowPart, which hides the other parts of the same
 * type, textures one renderer and records the choice in _characterConfig. That record drives the
 * saved config string, remote image release and per-type lookups, while animation helpers and a
 * mesh-combining routine work on the same instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PRINOTRA;

/// <summary>
/// The Character class represents a simple 
/// humanoid character that allows for:
/// 
///  - Texture swapping, changing the skin, hair, eyes, clothing, etc.
///  - Optimizing geometry, combining all the sub skeletons and skins
///    into a single mesh to minimize draw calls
///    
///  - Applying animations directly
///  - Idle animations
///  - Random accents
/// 
/// </summary>
public class Character : MonoBehaviour
{    
    public bool DoOptimize = false;
    /// <summary>
    /// When true, TryLoadCharacter restores the outfit saved under ConfigPrefix; when false it
    /// shows a random outfit with DefaultTexture on every part.
    /// </summary>
    public bool DoLoadConfig = true;
    /// <summary>
    /// When left unset, TryLoadCharacter loads the character from the asset bundle named by
    /// BundleName, and GetFromCache replaces this field with the loaded object.
    /// </summary>
    public GameObject CharacterPrefab;
    /// <summary>
    /// Suffix for every PlayerPrefs key used by SaveConfig, LoadConfig and ClearConfig; when it is
    /// empty, those three methods do nothing.
    /// </summary>
    public string ConfigPrefix;
    /// <summary>
    /// Looping clip that the idle coroutine returns to between accents; PlayAnimation only logs a
    /// warning if the character's Animation component lacks it.
    /// </summary>
    public string IdleAnimationName = "home";
    /// <summary>
    /// Clip names picked at random by IdleAnimation and RandomAccent; each must exist in the
    /// Animation component, because their lengths are read by indexing it.
    /// </summary>
    public string[] IdleAnimationAccents;
    public bool ClearCache = true;
    /// <summary>
    /// Only the shader of these materials is used: BuildCharacterDatabase creates a new Material
    /// per renderer from it, choosing between the two through GetShaderForPart.
    /// </summary>
    public Material DefaultShader;
    public Material BlitShader;
    public Material TransparentShader;
    /// <summary>
    /// Placeholder texture put on every renderer at build time and restored on a part when its
    /// remote texture is released in HidePartType.
    /// </summary>
    public Texture2D DefaultTexture;
    /// <summary>
    /// Shown instead of the requested image when a ShowRemotePart request does not finish with DONE
    /// or DONE_CACHED.
    /// </summary>
    public Texture2D DefaultRemote;
    /// <summary>
    /// Textures that the special head and hair override at the end of the class applies when
    /// SetSkinOptions gets a true last flag.
    /// </summary>
    public Texture2D NiHaoSkin;
    public Texture2D NiHaoHair;
    public AudioClip NiHaoSound;
    void Start()
    {
        // Both dictionaries must exist before the loading coroutine runs, since the show, hide and
        // config calls read them.
        _characterConfig = new Dictionary<string, ConfigEntry>();
        _hideGroupDict = new Dictionary<string, HideGroup>();

        // Groups are keyed by name because HideShowPartGroups looks them up by renderer name;
        // Dictionary.Add throws if two groups share a name, which stops Start before loading
        // begins.
        for (var i = 0; i < HideGroups.Length; ++i)
        {
            var hg = HideGroups[i];
            _hideGroupDict.Add(hg.Name, hg);
        }

        // Started by string so it can be stopped by name; loading spans several frames and ends by
        // setting _characterReady.
        StartCoroutine("TryLoadCharacter");
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// False from the start of TryLoadCharacter until it finishes, and again while ShowRemotePart
    /// requests are outstanding.
    /// </summary>
    public bool IsCharacterReady
    {
        get { return _characterReady; }
    }

    /// <summary>
    /// The instantiated character under this transform, or null before LoadCharacter has run.
    /// </summary>
    public GameObject MyCharacter
    {
        get { return _character; }
    }

    /// <summary>
    /// Set from the prefab name in LoadCharacter; it selects the Resources folders in the path
    /// properties and begins every config string.
    /// </summary>
    private string _characterName = string.Empty;
    private GameObject _character;
    private Animation _characterAnimation;
    private MaterialEntryList _materialEntries;
    /// <summary>
    /// Maps each listed texture name to its material entry; GetMaterialTexture only loads names
    /// found here.
    /// </summary>
    private Dictionary<string, MaterialEntryList.MaterialEntry> _materialEntryCache;
    /// <summary>
    /// True only after a bundle arrived with DONE; GetFromCache then reads the prefab from that
    /// bundle.
    /// </summary>
    private bool _usedAssetBundles = false;
    private bool _characterReady = false;
    /// <summary>
    /// Set by SetAssetBundle on success and failure alike, so the wait loop in TryLoadCharacter
    /// ends in either case.
    /// </summary>
    private bool _assetBundleLoaded;
    private AssetBundle _assetBundle;
    /// <summary>
    /// Number of ShowRemotePart requests whose callback has not yet run; ShowFromEquipo will not
    /// start while it is above zero.
    /// </summary>
    private int _pendingRemoteTextures = 0;
    /// <summary>
    /// While false, BuildCharacterDatabase gives every renderer a fresh material and
    /// DefaultTexture.
    /// </summary>
    private bool _characterCached = false;
    private Dictionary<string, HideGroup> _hideGroupDict;
    /// <summary>
    /// Renderer game object name to renderer, for every renderer under the character, shown or
    /// hidden.
    /// </summary>
    private Dictionary<string, Renderer> _characterParts;
    /// <summary>
    /// Part type, the text before the first hyphen, to a CharacterPartType that maps every material
    /// name of that type to the renderer it textures.
    /// </summary>
    private Dictionary<string, CharacterPartType> _partDatabase;
    /// <summary>
    /// Per part type, the material last applied by DoShowPart; an entry stays here after its type
    /// is hidden, so the config string and item lists still include it.
    /// </summary>
    private Dictionary<string, ConfigEntry> _characterConfig;

    public string BundleName = string.Empty;

    /// <summary>
    /// Completion callback for AssetBundleManager; on any status but DONE the bundle stays null, so
    /// GetMaterialTexture falls back to Resources.
    /// </summary>
    void SetAssetBundle(AssetBundleManager.RequestStatus status, AssetBundle bundle)
    {
        _assetBundleLoaded = true;

        if (status == AssetBundleManager.RequestStatus.DONE)
        {
            _assetBundle = bundle;
            _usedAssetBundles = true;
        }
        else
        {
            Debug.LogWarning("Error downloading Asset Bundle ! " + status);
        }
    }

    /// <summary>
    /// Resources path of this character's material list; it is only meaningful after LoadCharacter
    /// has set _characterName.
    /// </summary>
    public string characterMaterialsPath
    {
        get
        {
            return "characters/" + _characterName + "/Materials";
        }
    }

    /// <summary>
    /// Resources folder that GetMaterialTexture loads from when no asset bundle is in use.
    /// </summary>
    public string characterTexturesPath
    {
        get
        {
            return "characters/" + _characterName + "/textures";
        }
    }

    /// <summary>
    /// Built on the first getItemDenomination call and shared by all instances afterwards.
    /// </summary>
    private static System.Text.RegularExpressions.Regex _texturaRegex = null;
    
    /// <summary>
    /// Splits a material name into its fields: an optional leading "textura-" or "texturahd-" is
    /// removed, then the rest is split on underscores. For example, "textura-pelo-2_rojo_b" gives
    /// part "pelo-2", material "rojo", addendum "b" and part_type "pelo".
    /// </summary>
    public static ItemDenomination getItemDenomination(string material_name)
    {
        if (_texturaRegex == null)
        {
            // For texturahd
            _texturaRegex = new System.Text.RegularExpressions.Regex(@"^(texturahd|textura)-");
        }

        // The regex is anchored, so only a prefix at the very start is removed; names without it
        // pass through unchanged.
        material_name = _texturaRegex.Replace(material_name, string.Empty);

        // String.Split returns at least one element, so part is at least the whole remaining name;
        // missing material or addendum fields become empty strings.
        string[] texture_info = material_name.Split('_');

        var item = new ItemDenomination
        {
            part = texture_info.Length > 0 ? texture_info[0] : string.Empty,
            material = texture_info.Length > 1 ? texture_info[1] : string.Empty,
            addendum = texture_info.Length > 2 ? texture_info[2] : string.Empty
        };

        // A part with no hyphen gets a part_type equal to the whole part.
        item.part_type = item.part.Split('-')[0];
        return item;
    }

    /// <summary>
    /// Fields of a material name as split by getItemDenomination; part names a renderer and
    /// part_type keys _partDatabase and _characterConfig.
    /// </summary>
    public class ItemDenomination
    {
        public string part;
        public string material;
        public string addendum;
        public string part_type;
    }

    /// <summary>
    /// Record of what a part type currently shows; remote entries name an ImageManager image, and
    /// HidePartType releases that image with the same name and version.
    /// </summary>
    private class ConfigEntry
    {
        public bool remote;
        public string material;
        public int version;
    }

    /// <summary>
    /// The materials available for one part type, each mapped to the renderer it is applied to.
    /// </summary>
    private class CharacterPartType
    {
        public Dictionary<string, Renderer> partList;
    }

    /// <summary>
    /// Logs every part type with its material names and renderer names.
    /// </summary>
    void DebugDatabase()
    {
        foreach (var catEntry in _partDatabase)
        {
            Debug.Log("Part: " + catEntry.Key);

            foreach (var part in catEntry.Value.partList)
            {
                Debug.Log(string.Format("\t material: {0} part_name:{1}", part.Key, part.Value.name));
            }
        }
    }

    /// <summary>
    /// Clamps the index into SkinTextures and applies that texture to the skin parts; for example,
    /// 7 with three textures becomes 2. With no textures the index becomes 0 and nothing is
    /// applied.
    /// </summary>
    public void SetSkinType(int type)
    {
        _selectedSkin = Mathf.Max(0, Mathf.Min(type, SkinTextures.Length - 1));

        if (SkinTextures.Length > 0)
        {            
            SetSkinTexture(SkinTextures[_selectedSkin]);
        }
    }

    /// <summary>
    /// Registers one material name under its part type, pointing at the renderer named by its part.
    /// Names with an empty part are only logged.
    /// </summary>
    private void AddPartEntry(string name)
    {        
        var dem = getItemDenomination(name);            

        if (!string.IsNullOrEmpty(dem.part))
        {                            
            string part = dem.part;
            string type = dem.part_type;

            CharacterPartType cpType = null;

            // The type entry is created the first time one of its materials is seen.
            if (!_partDatabase.TryGetValue(type, out cpType))
            {                
                cpType = new CharacterPartType
                {
                    partList = new Dictionary<string, Renderer>()
                };                
                _partDatabase.Add(type, cpType);
            }


            Renderer renderer = null;

            // The type entry above stays even when this renderer lookup fails, so a type can hold
            // no materials.
            if (_characterParts.TryGetValue(part, out renderer))
            {
                // Dictionary.Add throws if the same material name is registered twice.
                cpType.partList.Add(name, renderer);
            }
            else
            {
                PRINOTRADebug.LogError("AddPartEntry: Could not add part " + part+ " renderer not found for config " + ConfigPrefix);
            }
        }
        else
        {
            PRINOTRADebug.LogError("Invalid material entry name !" + name);
        }
    }

    /// <summary>
    /// Picks the template material by renderer name; only "pelo-2" gets the transparent one.
    /// </summary>
    private Material GetShaderForPart(string partname)
    {
        if (partname == "pelo-2")
        {
            return TransparentShader;
        }

        return DefaultShader;
    }

    /// <summary>
    /// Rebuilds both lookup tables from the current instance and its material list; LoadCharacter
    /// calls it right after instantiating, and the show and hide calls depend on it.
    /// </summary>
    public void BuildCharacterDatabase()
    {
        _characterParts = new Dictionary<string, Renderer>();
        _partDatabase = new Dictionary<string, CharacterPartType>();

        var renderers = _character.GetComponentsInChildren<Renderer>();

        for (var i = 0; i < renderers.Length; ++i)
        {
            Renderer renderer = renderers[i];                        
            var renname = renderer.gameObject.name;            

            // A new Material per renderer means a texture set on one part does not change any
            // other part that shares the prefab's material.
            if (!_characterCached)
            {                
                var shader = GetShaderForPart(renderer.name);
                renderer.material = new Material(shader.shader);                
                renderer.material.mainTexture = DefaultTexture;
            }

            // The indexer overwrites, so if two renderers share a name, the last one found is
            // kept.
            _characterParts[renname] = renderer;
        }

        var path = characterMaterialsPath;
        // The list comes from the asset bundle when one is loaded, otherwise from the Resources
        // path built from _characterName.
        _materialEntries = MaterialListCache.GetMaterialNames(path, _assetBundle);
        _materialEntryCache = new Dictionary<string, MaterialEntryList.MaterialEntry>();

        foreach (var materialEntry in _materialEntries.list)
        {
            AddPartEntry(materialEntry.texture);
            // Add throws on a repeated texture name, stopping the build partway.
            _materialEntryCache.Add(materialEntry.texture, materialEntry);
        }
        
        // Add a single entry for parts without textures
        foreach (var part_name in _characterParts.Keys)
        {
            // A renderer such as "manos-1" whose type has no listed material gets the entry
            // "manos-1_default", which resolves to part "manos-1" and type "manos". Because the
            // check is made again after each add, only the first renderer of such a type is
            // registered.
            if (!_partDatabase.ContainsKey(part_name.Split('-')[0]))
            {
                AddPartEntry(part_name + "_default");
            }
        }
    }

    /// <summary>
    /// Instantiates the character, taking the prefab from the asset bundle when one was loaded, and
    /// returns it active.
    /// </summary>
    UnityEngine.GameObject GetFromCache()
    {
        GameObject ret = null;

        if (_usedAssetBundles)
        {
            // Overwrites the inspector prefab with the bundle asset, so later calls and the name
            // read in LoadCharacter use it.
            CharacterPrefab = (GameObject)_assetBundle.Load("jusuariocorrecto", typeof(GameObject));            
        }

        ret = (GameObject)Instantiate(CharacterPrefab);
        // Instantiate appends "(Clone)" to the name; resetting it keeps the instance named like
        // its prefab.
        ret.name = CharacterPrefab.name;
        ret.SetActive(true);

        return ret;
    }

    /// <summary>
    /// Replaces any existing instance with a new one, attaches it here and rebuilds the part
    /// tables, so every earlier show or hide state is lost.
    /// </summary>
    public void LoadCharacter()
    {
        if (_character != null)
        {
            // Destroy takes effect at the end of the frame, so the old instance can exist briefly
            // beside the new one.
            Destroy(_character);
        }
                           
        _character = GetFromCache();
        // Must be set before BuildCharacterDatabase, whose material path uses this name.
        _characterName = CharacterPrefab.name;
        _characterAnimation = _character.GetComponent<Animation>();

        // Parented with an identity local transform so the character sits exactly at this object's
        // pose.
        _character.transform.parent = this.transform;
        _character.transform.localPosition = Vector3.zero;
        _character.transform.localScale = Vector3.one;
        _character.transform.localRotation = Quaternion.identity;
                
        BuildCharacterDatabase();        
    }
            
    /// <summary>
    /// Disables every renderer without touching _characterConfig or releasing remote images.
    /// </summary>
    public void HideAllParts()
    {
        foreach (var part in _characterParts.Values)
        {
            part.enabled = false;
        }
    }
    
    /// <summary>
    /// Disables the visible renderers of one part type. If the type's current config entry is
    /// remote, it first swaps in DefaultTexture and releases the image. Unknown types only log a
    /// warning.
    /// </summary>
    public void HidePartType(string type)
    {
        if (_partDatabase == null)
        {
            PRINOTRADebug.LogError("Character:HidePartType: partDatabase is null for part" + type);
            return;
        }

        CharacterPartType cpType = null;

        if (_partDatabase.TryGetValue(type, out cpType))
        {            
            foreach (var partKeyPair in cpType.partList)
            {                
                Renderer r = partKeyPair.Value;

                // Only renderers that are still shown are processed, so hiding an already hidden
                // type releases nothing a second time.
                if (r.enabled)
                {
                    ConfigEntry entry = null;

                    if (_characterConfig.TryGetValue(type, out entry))
                    {
                        if (entry.remote)
                        {
                            // The texture is replaced before release so the renderer does not keep
                            // the released image.
                            r.material.mainTexture = DefaultTexture;
                            ImageManager.Instance.ReleaseImage(entry.material, entry.version);
                        }
                    }

                    r.enabled = false;
                }
            }
        }
        else
        {
            Debug.LogWarning("HidePartType: Type not found " + type);
        }
    }

    /// <summary>
    /// Shows a part by material name from the local material list; hide groups are applied only
    /// when asked.
    /// </summary>
    public void ShowPart(string part_type, string texture_name, bool hide_groups)
    {             
        DoShowPart(part_type, texture_name);        
        
        if (hide_groups)
        {
            HideShowPartGroups();
        }
    }    

    /// <summary>
    /// Shows a part with a texture given directly; it is recorded as local with version 0 under the
    /// texture's own name.
    /// </summary>
    public void ShowPart(string part, Texture2D texture, bool hide_groups)
    {                
        DoShowPart(part, texture, false, 0, texture.name);

        if (hide_groups)
        {
            HideShowPartGroups();
        }
    }

    /// <summary>
    /// Fetches a texture through ImageManager and shows it on the named renderer once it arrives.
    /// An empty cdn or image only logs a warning and leaves readiness unchanged.
    /// </summary>
    public void ShowRemotePart(string part, string cdn, string image, int version)
    {        
        if (!string.IsNullOrEmpty(image) && !string.IsNullOrEmpty(cdn))
        {
            // Counted before the request is made; readiness returns only when every outstanding
            // callback has run.
            _pendingRemoteTextures++;
            _characterReady = false;

            ImageManager.Instance.RequestImage(cdn, image, version, true, true, delegate(ImageManager.RequestStatus status, Texture2D texture)
            {
                _pendingRemoteTextures--;                

                if (status == ImageManager.RequestStatus.DONE 
                    || status == ImageManager.RequestStatus.DONE_CACHED)
                {
                    DoShowPart(part, texture, true, version, image);

                    // For example, after three requests the first two callbacks leave the count at
                    // 2 and 1, and only the third sets readiness and applies hide groups.
                    if (_pendingRemoteTextures <= 0)
                    {
                        _characterReady = true;
                        HideShowPartGroups();
                    }
                }
                else
                {
                    // A failed request still shows the part, using DefaultRemote but recording the
                    // requested name and version, and it counts toward readiness like a success.
                    DoShowPart(part, DefaultRemote, true, version, image);

                    if (_pendingRemoteTextures <= 0)
                    {
                        _characterReady = true;
                        HideShowPartGroups();
                    }

                    PRINOTRADebug.LogWarning("Character:SetRemoteTexture: Could not set part: " + part + " cdn: " + cdn + " image: " + image + " version: " + version);
                }
            });        
        }
        else
        {
            PRINOTRADebug.LogWarning("Character:SetRemoteTexture: empty image or cdn !");
        }
    }

    /// <summary>
    /// Renderer names that SetSkinTexture textures with the chosen skin; names missing from the
    /// character are skipped.
    /// </summary>
    public string[] SkinParts = new string[] { "manos-1", "brazosenteros-1", "mangas-1", "muslos-1" };

    /// <summary>
    /// Changes only textures: visibility and _characterConfig are left as they are.
    /// </summary>
    public void SetSkinTexture(Texture2D texture)
    {
        for (var i = 0; i < SkinParts.Length; ++i)
        {
            Renderer mat = null;

            if (_characterParts.TryGetValue(SkinParts[i], out mat))
            {
                mat.material.mainTexture = texture;
            }
        }        
    }

    /// <summary>
    /// Enables every renderer of a type, not just the configured one, and leaves textures and
    /// config unchanged; HideShowPartGroups uses it to restore groups.
    /// </summary>
    public void ShowPartType(string type)
    {
        CharacterPartType cpType = null;

        if (_partDatabase.TryGetValue(type, out cpType))
        {
            foreach (var r in cpType.partList.Values)
            {
                r.enabled = true;
            }            
        }
        else
        {
            Debug.LogWarning("ShowPartType: Type not found " + type);
        }
    }

    /// <summary>
    /// Loads the texture for a listed material name from the asset bundle if one is loaded,
    /// otherwise from this character's Resources textures folder; returns null for names not in the
    /// list or assets that fail to load.
    /// </summary>
    private Texture2D GetMaterialTexture(string part_material)
    {
        MaterialEntryList.MaterialEntry material_entry;

        if (_materialEntryCache.TryGetValue(part_material, out material_entry))
        {
            Texture2D texture;

            if (_assetBundle == null)
            {
                texture = (Texture2D)Resources.Load(characterTexturesPath + "/" + material_entry.texture, typeof(Texture2D));                
            }
            else
            {                                
                texture = (Texture2D)_assetBundle.Load(material_entry.texture, typeof(Texture2D));                
            }

            return texture;
        }

        return null;
    }

    private void DoShowPart(string part, string texture_name)
    {
        Texture2D texture = GetMaterialTexture(texture_name);
        
        if (texture != null)
        {
            // The renderer comes from the texture name, so "pelo-2_rojo" shows "pelo-2"; when no
            // texture loads, nothing changes.
            var description = getItemDenomination(texture_name);
            DoShowPart(description.part, texture, false, 0, texture_name);            
        }
    }

    /// <summary>
    /// Shows one renderer and makes it the only visible part of its type, recording texturename and
    /// version under the type so it can be saved or released later.
    /// </summary>
    private void DoShowPart(string part, Texture2D texture, bool remote, int version, string texturename)
    {
        string type = part.Split('-')[0];
        // Hiding the whole type first also releases the previous remote image of that type before
        // the entry is overwritten below.
        HidePartType(type);

        Renderer r = null;
        
        if (_characterParts.TryGetValue(part, out r))
        {
            r.enabled = true;
            r.material.mainTexture = texture;            

            // Replaces the type's entry, so _characterConfig holds at most one choice per part
            // type.
            _characterConfig[type] = new ConfigEntry 
            { 
                remote = remote, 
                material = texturename, 
                version = version 
            };
        }
        else
        {
            Debug.LogWarning("DoShowPart(Texture): Part " + part + " not found");
        }
    }

    /// <summary>
    /// Picks one listed material at random for every part type and shows it, then applies hide
    /// groups once at the end.
    /// </summary>
    public void ShowRandom()
    {        
        foreach (var catEntry in _partDatabase)
        {
            List<string> list = new List<string>(catEntry.Value.partList.Keys);
            string mat = list[Random.Range(0, list.Count)];
            DoShowPart(catEntry.Key, mat);
        }

        HideShowPartGroups();
    }

    /// <summary>
    /// Skin selection indexes as returned by GetSkinOptions and taken by SetSkinOptions.
    /// </summary>
    public class SkinOptions
    {
        public int head;
        public int hair;
        public int skin;
        public int haircolor;
        public int beard;
        public int beardcolor;
        public bool nihao;
    }

    /// <summary>
    /// Either applies the special head and hair override or validates and applies the given
    /// indexes; the flag is stored in both cases.
    /// </summary>
    public void SetSkinOptions(int cabeza, int pelo, int piel, int colorpelo, int barba, int colorbarba, bool nihao)
    {
        if (nihao)
        {
            NiHaoMothaFuckas();
        }
        else
        {
            SetSkinOptionsInternal(cabeza, pelo, piel, colorpelo, barba, colorbarba);        
        }

        _selectedNiHao = nihao;
    }

    /// <summary>
    /// A null options object is ignored.
    /// </summary>
    public void SetSkinOptions(SkinOptions opts)
    {
        if (opts != null)
        {
            SetSkinOptions(opts.head, opts.hair, opts.skin, opts.haircolor, opts.beard, opts.beardcolor, opts.nihao);
        }
    }

    /// <summary>
    /// Applies head, hair, hair colour and skin in that order after clamping negatives to zero. Any
    /// index past its array logs an error and returns, leaving earlier steps applied and the stored
    /// selection unchanged. Beard values are only stored.
    /// </summary>
    public void SetSkinOptionsInternal(int cabeza, int pelo, int piel, int colorpelo, int barba, int colorbarba)
    {
        cabeza = Mathf.Max(0, cabeza);
        pelo = Mathf.Max(0, pelo);
        piel = Mathf.Max(0, piel);
        colorpelo = Mathf.Max(0, colorpelo);
        barba = Mathf.Max(0, barba);
        colorbarba = Mathf.Max(0, colorbarba);        
         
        if (cabeza >= Cabezas.Length)
        {
            PRINOTRADebug.LogError("Character:SetSkinOptions: Cabeza invalida " + cabeza);
            return;
        }

        Cabeza OptCabeza = Cabezas[cabeza];

        if (pelo >= OptCabeza.Pelos.Length)
        {
            PRINOTRADebug.LogError("Character:SetSkinOptions: Pelo Invalido " + pelo);
            return;
        }

        Pelo OptPelo = OptCabeza.Pelos[pelo];
        string cabezaButton = OptCabeza.Pieza;
        string peloButton = OptPelo.Pieza;

        // The piece name "hide" means no hair: the whole hair type is hidden and hair colour is
        // not checked.
        if (peloButton == "hide")
        {
            HidePartType("pelo");
        }
        else
        {
            if (colorpelo >= OptPelo.Texturas.Length)
            {
                PRINOTRADebug.LogError("Character:SetSkinOptions: Color Pelo Invalido " + colorpelo);
                return;
            }

            // Hair colour indexes the chosen hair's own texture list.
            ShowPart(peloButton, OptPelo.Texturas[colorpelo], false);
        }

        if (piel >= OptCabeza.TexturasPiel.Length)
        {
            PRINOTRADebug.LogError("Character:SetSkinOptions: Color Piel Invalido " + piel);
            return;
        }
                
        // Skin indexes the chosen head's TexturasPiel here and SkinTextures in SetSkinType.
        ShowPart(cabezaButton, OptCabeza.TexturasPiel[piel], false);
        _selectedSkin = piel;
        // Selections are stored only after all checks pass, so GetSkinOptions and SaveConfig
        // report the last fully applied set.
        _selectedHead = cabeza;
        _selectedHair = pelo;
        _selectedHairColor = colorpelo;
        _selectedBeard = barba;
        _selectedBeardColor = colorbarba;

        SetSkinType(piel);
        // Run last so groups see the final head and hair renderers.
        HideShowPartGroups();
    }

    /// <summary>
    /// Exclusive upper bounds for the random skin pickers: NumHeads = 4 gives heads 0 to 3. Values
    /// beyond the configured arrays are rejected by SetSkinOptionsInternal.
    /// </summary>
    public int NumHeads = 4;
    public int NumHairs = 3;
    public int NumColorHairs = 3;    
    public int NumBeards = 4;
    public int NumColorBeards = 3;

    public void ShowRandomSkin()
    {
        int cabeza = Random.Range(0, NumHeads);
        int pelo = Random.Range(0, NumHairs);
        // Skin is drawn from the actual number of skin textures rather than a count field.
        int piel = Random.Range(0, SkinTextures.Length);
        int colorpelo = Random.Range(0, NumColorHairs);
        int barba = Random.Range(0, NumBeards);
        int colorbarba = Random.Range(0, NumColorBeards);
        // True only for 998 or 999, two chances in a thousand.
        bool nihao = Random.Range(0, 1000) >= 998;        

        SetSkinOptions(cabeza, pelo, piel, colorpelo, barba, colorbarba, nihao);
    }

    /// <summary>
    /// Returns a new snapshot of the stored selection, not the live fields.
    /// </summary>
    public SkinOptions GetSkinOptions()
    {
        return new SkinOptions
        {
            head = _selectedHead,
            hair = _selectedHair,
            skin = _selectedSkin,
            haircolor = _selectedHairColor,
            beard = _selectedBeard, 
            beardcolor = _selectedBeardColor,
            nihao = _selectedNiHao
        };
    }

    /// <summary>
    /// Seeds Unity's shared generator, so the same seed and the same part tables give the same
    /// outfit and skin; it also resets the random sequence for all other users of
    /// UnityEngine.Random.
    /// </summary>
    public void ShowRandomWithSkin(int seed)
    {
        Random.seed = seed;        

        foreach (var catEntry in _partDatabase)
        {
            List<string> list = new List<string>(catEntry.Value.partList.Keys);
            string mat = list[Random.Range(0, list.Count)];
            DoShowPart(catEntry.Key, mat);
        }

        int cabeza = Random.Range(0, NumHeads);
        int pelo = Random.Range(0, NumHairs);
        int piel = Random.Range(0, SkinTextures.Length);
        int colorpelo = Random.Range(0, NumColorHairs);
        int barba = Random.Range(0, NumBeards);
        int colorbarba = Random.Range(0, NumColorBeards);

        SetSkinOptions(cabeza, pelo, piel, colorpelo, barba, colorbarba, false);                
        HideShowPartGroups();
    }

    /// <summary>
    /// Shows a random listed material of one part type; hide groups are applied even when the type
    /// is not found.
    /// </summary>
    public void ShowRandomPart(string part_name)
    {        
        CharacterPartType cpType = null;

        if (_partDatabase.TryGetValue(part_name, out cpType))
        {
            List<string> list = new List<string>(cpType.partList.Keys);
            string mat = list[Random.Range(0, list.Count)];
            DoShowPart(part_name, mat);        
        }
        else
        {
            Debug.LogWarning("ShowRandomPart: Part type not found " + part_name);
        }

        HideShowPartGroups();        
    }

    /// <summary>
    /// Receives the part type, its material names, and the index of the one currently shown.
    /// </summary>
    public delegate void PartIndexCallback(string part_cat, string[] mat_array, int index);

    /// <summary>
    /// Looks up the material currently recorded for a part type and reports its position among that
    /// type's materials. This lets callers step to the next or previous one; any missing piece only
    /// logs a warning.
    /// </summary>
    public void WithPartIndex(string part_cat, PartIndexCallback callback)
    {
        ConfigEntry ce = null;

        if (_characterConfig.TryGetValue(part_cat, out ce))
        {                        
            CharacterPartType cpType = null;            
       
            if (_partDatabase.TryGetValue(part_cat, out cpType))
            {
                string[] array = new string[cpType.partList.Count];

                // The array follows the dictionary's enumeration order, so an index is only
                // meaningful against this same array.
                cpType.partList.Keys.CopyTo(array, 0);

                int idx = -1;

                for (int i = 0; i < array.Length; ++i)
                {
                    // A CompareTo result of zero is taken as a match.
                    if (array[i].CompareTo(ce.material) == 0)
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    if (callback != null)
                    {
                        callback(part_cat, array, idx);
                    }
                    else
                    {
                        PRINOTRADebug.LogError("WithPartIndex: No callback supplied !");
                    }
                }
                else
                {
                    Debug.LogWarning("WithPartIndex: Unknow part spec " + ce.material);
                }
            }
            else
            {
                Debug.LogWarning("WithPartIndex: Unknow part type " + part_cat);
            }
        }
        else
        {
            Debug.LogWarning("WithPartIndex: Unknow part type : " + part_cat);
        }
    }

    /// <summary>
    /// One denomination per part type in _characterConfig, including types hidden since they were
    /// shown.
    /// </summary>
    public ItemDenomination[] GetCurrentItemDenominations()
    {
        List<ItemDenomination> retList = new List<ItemDenomination>();

        foreach (var conf in _characterConfig.Values)
        {
            retList.Add(getItemDenomination(conf.material));            
        }

        return retList.ToArray();
    }

    /// <summary>
    /// Inspector-defined rule keyed by a renderer name: while that renderer is visible, the listed
    /// part types are hidden and others are shown.
    /// </summary>
    [System.Serializable]
    public class HideGroup
    {
        public string Name;
        public string[] HideParts;
        public string[] ShowParts;
    }

    public HideGroup[] HideGroups;

    /// <summary>
    /// Applies every hide group whose renderer is currently enabled. The enabled state is read as
    /// the loop goes, so a group hidden by an earlier group in the same pass is not applied.
    /// </summary>
    public void HideShowPartGroups()
    {        
        var renderers = _character.GetComponentsInChildren<Renderer>();

        HideGroup hg;

        for (var i = 0; i < renderers.Length; ++i)
        {
            Renderer renderer = renderers[i];

            if (renderer.enabled && _hideGroupDict.TryGetValue(renderer.name, out hg))
            {
                for (var j = 0; j < hg.HideParts.Length; ++j)
                {
                    var hp = hg.HideParts[j];
                    HidePartType(hp);
                }

                // Shows run after hides, so a type listed in both ends up visible.
                for (var j = 0; j < hg.ShowParts.Length; ++j)
                {
                    var sp = hg.ShowParts[j];
                    ShowPartType(sp);
                }
            }
        }        
    }

    /// <summary>
    /// Serialises the current outfit for SaveConfig and ShowFromConfig.
    /// </summary>
    public string GetConfigString()
    {
        return GetConfigString(_characterConfig);
    }

    /// <summary>
    /// Builds "name|type|remote|version|material" with four fields per entry, for example
    /// "player|camisa|True|3|camisa-1_azul".
    /// </summary>
    string GetConfigString(Dictionary<string, ConfigEntry> config)
    {        
        StringBuilder sb = new StringBuilder();
        sb.Append(_characterName);

        foreach (var entry in config)
        {            
            string key = entry.Key;

            // Head and hair are left out because SetSkinOptions applies them from the separately
            // saved indexes.
            if (
                (key == "cabeza" || key == "pelo")
            )
            continue;

            sb.Append('|');
            sb.Append(entry.Key);
            sb.Append('|');
            // A bool appends as "True" or "False"; ShowFromConfig lowercases it before matching.
            sb.Append(entry.Value.remote);
            sb.Append('|');
            sb.Append(entry.Value.version);
            sb.Append('|');
            sb.Append(entry.Value.material);            
        }
        return sb.ToString();
    }

    /// <summary>
    /// Maps an inventory slot to a part-type label and shows the item from the default CDN; slots
    /// not listed leave the label empty.
    /// </summary>
    public void ShowItem(Item it)
    {
        string type = string.Empty;

        switch (it.GetCategoria())
        {
            case EInventarioSlot.Balon:
                type = "balon";
                break;
            case EInventarioSlot.Botas:
                type = "botas";
                break;
            case EInventarioSlot.Camiseta:
                type = "camisa";
                break;
            case EInventarioSlot.Medias:
                type = "medias";
                break;
            case EInventarioSlot.Pantalon:
                type = "pantalon";
                break;
            case EInventarioSlot.Amuleto:
                type = "amuleto";
                break;
        }

        // The label is only used in warning messages; the renderer comes from the item's texture
        // path.
        ShowItem(it, type);
    }

    /// <summary>
    /// Shows an item's remote texture on the renderer named by the part in its texture path.
    /// </summary>
    public void ShowItem(Item it, string type, string cdn)
    {
        if (it != null)
        {
            if (it.textura != null)
            {
                var dem = getItemDenomination(it.textura.ruta);
                ShowRemotePart(dem.part, cdn, it.textura.ruta, it.textura.version);                
            }
            else
            {
                Debug.LogWarning("ShowItem: No texture for item " + it.nombre);
            }
        }
        else
        {
            Debug.LogWarning("ShowItem: null item for " + type);
        }
    }

    public void ShowItem(Item it, string type)
    {
        ShowItem(it, type, Config.CDN);
    }

    /// <summary>
    /// Requests the five equipment textures at once; while earlier remote requests are outstanding,
    /// the whole call is refused with a warning.
    /// </summary>
    public void ShowFromEquipo(Equipo equipo, string cdn)
    {
        if (_pendingRemoteTextures <= 0)
        {
            if (equipo != null)
            {
                ShowItem(equipo.camiseta, "camiseta", cdn);
                ShowItem(equipo.botas, "botas", cdn);
                ShowItem(equipo.medias, "medias", cdn);
                ShowItem(equipo.pantalon, "pantalon", cdn);
                ShowItem(equipo.balon, "balon", cdn);
            }
        }
        else
        {
            Debug.LogWarning("ShowFromEquipo: Already setting texture from equipment! pending " + _pendingRemoteTextures);
        }
    }

    public void ShowFromEquipo(Equipo equipo)
    {
        ShowFromEquipo(equipo, Config.CDN);
    }

    /// <summary>
    /// Reapplies a string from GetConfigString: remote entries are requested again from Config.CDN,
    /// local ones are shown by material name, and remote entries whose remote flag is anything else
    /// are skipped.
    /// </summary>
    public void ShowFromConfig(string cfg)
    {
        // First item is the character name, we don't need it here
        string[] pairs = cfg.Split('|');

        // Fields come in groups of four after the name: type, remote, version, material. For
        // "n|camisa|True|3|camisa-1_azul", i = 1 reads all four and the loop ends at i = 5.
        for (int i = 1; i < pairs.Length; i += 4)
        {
            var dem = getItemDenomination(pairs[i + 3]);

            // Lowercasing accepts both "True" from bool formatting and "true".
            switch (pairs[i + 1].ToLower())
            {
                case "true":
                    ShowRemotePart(                        
                        dem.part,
                        Config.CDN,                        
                        pairs[i + 3],
                        int.Parse(pairs[i + 2])
                        );
                    break;
                case "false":
                    // The local path resolves the renderer from the material name, so the type
                    // field is only used for grouping.
                    DoShowPart(pairs[i], pairs[i+3]);                   
                    break;
            }
        }

        HideShowPartGroups();
    }

    /// <summary>
    /// Puts DefaultTexture on every part's material, shown or hidden, without changing
    /// _characterConfig.
    /// </summary>
    public void SetOverrideMaterial()
    {
        foreach (var renderer in _characterParts.Values)
        {
            renderer.material.mainTexture = DefaultTexture;
        }
    }

    /// <summary>
    /// Plays a clip once or looped, stopping every other clip. With cross_time above zero it fades
    /// in over that many seconds, otherwise it starts at once; random_start jumps to a random point
    /// in the clip.
    /// </summary>
    public void PlayAnimation(string anim, bool loop, float cross_time, float animationSpeedup = 1f, bool random_start = false)
    {
        if (_characterAnimation != null)
        {
            AnimationClip clip = _characterAnimation.GetClip(anim);

            if (clip != null)
            {
                WrapMode wm = WrapMode.Once;
                if (loop)
                {
                    wm = WrapMode.Loop;
                }

                _characterAnimation[anim].wrapMode = wm;

                if (random_start)
                {
                    _characterAnimation[anim].normalizedTime = Random.Range(0f, 1f);
                }

                // The speed is set on every animation state, not just this clip, so it carries
                // over to clips played later.
                foreach (AnimationState state in _characterAnimation)
                {
                    state.speed = animationSpeedup;
                }

                if (cross_time <= 0)
                {
                    _characterAnimation.Play(anim, PlayMode.StopAll);
                }
                else
                {
                    _characterAnimation.CrossFade(anim, cross_time, PlayMode.StopAll);
                }
            }
            else
            {
                Debug.LogWarning("PlayAnimation: animation not found: " + anim);
            }
        }
        else
        {
            Debug.LogWarning("PlayAnimation: current character does not support animations");
        }
    }

    /// <summary>
    /// Crossfades back to a clip over 0.01 s, stopping others, with its loop setting put on the
    /// clip asset rather than on the playing state.
    /// </summary>
    public void ResumeAnimation(string anim, bool loop)
    {
        if (_characterAnimation != null)
        {
            AnimationClip clip = _characterAnimation.GetClip(anim);

            if (clip != null)
            {
                WrapMode wm = WrapMode.Once;

                if (loop)
                {
                    wm = WrapMode.Loop;
                }

                clip.wrapMode = wm;

                _characterAnimation.CrossFade(anim, 0.01f, PlayMode.StopAll);
            }
            else
            {
                Debug.LogWarning("ResumeAnim: animation not found: " + anim);
            }
        }
        else
        {
            Debug.LogWarning("ResumeAnimation: current character does not support animations");
        }
    }

    /// <summary>
    /// The Unity object check is false both for no component and for a destroyed one.
    /// </summary>
    public void StopAllAnims()
    {
        if (_characterAnimation)
        {
            _characterAnimation.Stop();
        }
    }

    /// <summary>
    /// Unknown clip names only log a warning.
    /// </summary>
    public void StopAnim(string anim)
    {
        if (_characterAnimation)
        {
            AnimationClip clip = _characterAnimation.GetClip(anim);

            if (clip != null)
            {
                _characterAnimation.Stop(anim);
            }
            else
            {
                Debug.LogWarning("StopAnim: anim does not exists: " + anim);
            }
        }
    }

    /// <summary>
    /// True while any clip plays; false when the character has no Animation component.
    /// </summary>
    public bool IsPlaying()
    {
        if (_characterAnimation)
        {
            return _characterAnimation.isPlaying;
        }

        return false;
    }

    /// <summary>
    /// Returns false for clip names the component does not have, instead of asking Animation about
    /// them.
    /// </summary>
    public bool IsPlaying(string anim)
    {
        if (_characterAnimation)
        {
            AnimationClip clip = _characterAnimation.GetClip(anim);

            if (clip != null)
            {
                return _characterAnimation.IsPlaying(anim);
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Stopping the coroutine by name works only because it was started by name in GoIdle or
    /// RandomAccent.
    /// </summary>
    public void StopIdle()
    {
        StopCoroutine("IdleAnimation");
        StopAllAnims();
    }

    /// <summary>
    /// Restarts the idle loop from the beginning, stopping any instance already running.
    /// </summary>
    public void GoIdle()
    {
        StopCoroutine("IdleAnimation");
        StartCoroutine("IdleAnimation");
    }

    /// <summary>
    /// Interrupts the idle loop with one random accent, unless that accent is already playing, and
    /// restarts idle when it ends.
    /// </summary>
    IEnumerator RandomAccent()
    {
        string anim_accent = IdleAnimationAccents[UnityEngine.Random.Range(0, IdleAnimationAccents.Length)];

        if (!IsPlaying(anim_accent))
        {
            StopCoroutine("IdleAnimation");

            Debug.Log("Playing accent " + anim_accent);

            float len = _characterAnimation[anim_accent].length;

            PlayAnimation(anim_accent, false, 0.5f, 1f, false);
            // Waiting 0.5 s less than the clip length lets the idle crossfade, also 0.5 s, overlap
            // the end of the accent; a clip shorter than 0.5 s gives a non-positive wait.
            yield return new WaitForSeconds(len - 0.5f);

            StartCoroutine("IdleAnimation");
        }
    }

    /// <summary>
    /// Restarting cancels a pending accent, so its idle restart is dropped and the new accent's one
    /// is used.
    /// </summary>
    public void PlayRandomAccent()
    {
        StopCoroutine("RandomAccent");
        StartCoroutine("RandomAccent");
    }
    
    /// <summary>
    /// Combines the enabled skinned meshes into one SkinnedMeshRenderer on the character root, so
    /// the body draws from a single renderer. It concatenates bones, weights and materials in
    /// renderer order and disables the sources.
    /// </summary>
    void Optimize()
    {
        // DetachChildren unparents every child of the parent, not just the character; the
        // character is reattached at the end.
        if (_character.transform.parent)
        {
            _character.transform.parent.DetachChildren();
        }

        // With the root at the origin and identity rotation and scale, world space equals the
        // root's local space for the combine and bind poses below.
        _character.transform.position = Vector3.zero;
        _character.transform.rotation = Quaternion.identity;
        _character.transform.localScale = Vector3.one;

        SkinnedMeshRenderer[] skels = _character.GetComponentsInChildren<SkinnedMeshRenderer>();

        List<Transform> transforms = new List<Transform>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Material> mats = new List<Material>();

        int numSubMeshes = 0;
        
        foreach (SkinnedMeshRenderer smr in skels)
        {
            numSubMeshes += smr.sharedMesh.subMeshCount;
        }
        
        int[] aboneIndex = new int[numSubMeshes];
        
        int bi = 0;
        
        for (int idx = 0; idx < skels.Length; idx++)
        {
            SkinnedMeshRenderer skel = skels[idx];
            
            if (skel.enabled)                        
            {
                mats.AddRange(skel.materials);
                
                BoneWeight[] bws = skel.sharedMesh.boneWeights;
                
                foreach (BoneWeight bw in bws)
                {
                    BoneWeight nBw = bw;
                    
                    // Weights index the concatenated bone list, so each renderer's indices shift
                    // by the bones already added: if the first renderer has 20 bones, index 3 of
                    // the second becomes 23.
                    nBw.boneIndex0 += bi;
                    nBw.boneIndex1 += bi;
                    nBw.boneIndex2 += bi;
                    nBw.boneIndex3 += bi;
                    
                    boneWeights.Add(nBw);
                }
                
                bi += skel.bones.Length;
                
                Transform[] bones = skel.bones;
                
                foreach (Transform b in bones)
                {
                    transforms.Add(b);
                }
                
                CombineInstance ci;
                ci = new CombineInstance();
                ci.mesh = skel.sharedMesh;
                
                aboneIndex[idx] = ci.mesh.vertexCount;
                
                ci.transform = skel.transform.localToWorldMatrix;
                combineInstances.Add(ci);
                
                // Disabling the sources prevents them from drawing alongside the combined mesh.
                skel.enabled = false;
            }
        }
        
        List<Matrix4x4> bindPoses = new List<Matrix4x4>();
        
        // Each bind pose maps the combined mesh's space into its bone's local space; bone order
        // matches the offsets used for the weights.
        for (int x = 0; x < transforms.Count; x++)
        {
            // Set the bind pose (irrespective of letting Unity handle this itself)        
            bindPoses.Add(transforms[x].worldToLocalMatrix * _character.transform.worldToLocalMatrix);
        }
        
        SkinnedMeshRenderer r = _character.gameObject.AddComponent<SkinnedMeshRenderer>();
        
        r.sharedMesh = new Mesh();
        // With merging off, each source submesh stays a separate submesh, matching the materials
        // collected in the same order; the matrices bake each piece into world space.
        r.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, true);
        
        r.materials = mats.ToArray();
        
        r.bones = transforms.ToArray();
        r.sharedMesh.boneWeights = boneWeights.ToArray();
        r.sharedMesh.bindposes = bindPoses.ToArray();
        
        // Bounds are recalculated because the combined vertices were placed by the matrices above.
        r.sharedMesh.Optimize();
        r.sharedMesh.RecalculateBounds();        
              
        // Returns the character under this transform with an identity local pose, as LoadCharacter
        // sets it.
        _character.transform.parent = this.transform;
        _character.transform.localPosition = Vector3.zero;
        _character.transform.localScale = Vector3.one;
        _character.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Starts the idle clip at a random point. If any accents exist, it then loops forever: idle
    /// for 5 to 10 seconds, then one random accent, then back to idle.
    /// </summary>
    IEnumerator IdleAnimation()
    {        
        this.PlayAnimation(IdleAnimationName, true, 0.5f, 1f, true);

        string current_anim = string.Empty;
        int accents_len = this.IdleAnimationAccents.Length;

        // With no accents the coroutine ends here, leaving the looping idle clip playing.
        if (accents_len > 0)
        {
            while (true)
            {
                // Restarting the idle clip without a random offset, crossfading out of the
                // previous accent.
                this.PlayAnimation(IdleAnimationName, true, 0.5f, 1f, false);
                yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 10f));

                current_anim = this.IdleAnimationAccents[UnityEngine.Random.Range(0, accents_len)];
                float len = _characterAnimation[current_anim].length;

                this.PlayAnimation(current_anim, false, 0.5f, 1f, false);
                yield return new WaitForSeconds(len - 0.5f);
            }
        }

        yield break;
    }

    /// <summary>
    /// Deletes the saved outfit string and skin indexes for this prefix.
    /// </summary>
    public void ClearConfig()
    {
        if (!string.IsNullOrEmpty(ConfigPrefix))
        {
            PlayerPrefs.DeleteKey("CharacterConfig_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigSkin_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigHead_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigHair_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigHairColor_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigBeard_" + ConfigPrefix);
            PlayerPrefs.DeleteKey("CharacterConfigBeardColor_" + ConfigPrefix);
        }
    }

    /// <summary>
    /// Restores a saved outfit and skin selection and returns whether a saved outfit existed. Skin
    /// indexes are read only when the outfit string exists, each defaulting to 0.
    /// </summary>
    public bool LoadConfig()
    {
        if (!string.IsNullOrEmpty(ConfigPrefix))
        {
            bool loaded = false;
            string config = PlayerPrefs.GetString("CharacterConfig_" + ConfigPrefix, string.Empty);

            if (!string.IsNullOrEmpty(config))
            {                
                // The outfit is applied before the skin options so head and hair come from the
                // saved indexes, not the config string.
                ShowFromConfig(config);
                loaded = true;
            }

            if (loaded)
            {
                int skin = PlayerPrefs.GetInt("CharacterConfigSkin_" + ConfigPrefix, 0);
                int head = PlayerPrefs.GetInt("CharacterConfigHead_" + ConfigPrefix, 0);
                int hair = PlayerPrefs.GetInt("CharacterConfigHair_" + ConfigPrefix, 0);
                int haircolor = PlayerPrefs.GetInt("CharacterConfigHairColor_" + ConfigPrefix, 0);
                int beard = PlayerPrefs.GetInt("CharacterConfigBeard_" + ConfigPrefix, 0);
                int beardcolor = PlayerPrefs.GetInt("CharacterConfigBeardColor_" + ConfigPrefix, 0);

                int nihao = PlayerPrefs.GetInt("CharacterConfigNiHao_" + ConfigPrefix, 0);

                SetSkinOptions(
                    head, 
                    hair, 
                    skin, 
                    haircolor, 
                    beard, 
                    beardcolor,
                    nihao != 0
                );
            }

            return loaded;
        }

        return false;
    }

    /// <summary>
    /// Stores the current config string and the last fully applied skin selection under this
    /// prefix.
    /// </summary>
    public void SaveConfig()
    {
        if (!string.IsNullOrEmpty(ConfigPrefix))
        {            
            string config = GetConfigString();
            PlayerPrefs.SetString("CharacterConfig_" + ConfigPrefix, config);
            PlayerPrefs.SetInt("CharacterConfigSkin_" + ConfigPrefix, _selectedSkin);
            PlayerPrefs.SetInt("CharacterConfigHead_" + ConfigPrefix, _selectedHead);
            PlayerPrefs.SetInt("CharacterConfigHair_" + ConfigPrefix, _selectedHair);
            PlayerPrefs.SetInt("CharacterConfigHairColor_" + ConfigPrefix, _selectedHairColor);
            PlayerPrefs.SetInt("CharacterConfigBeard_" + ConfigPrefix, _selectedBeard);
            PlayerPrefs.SetInt("CharacterConfigBeardColor_" + ConfigPrefix, _selectedBeardColor);

            PlayerPrefs.SetInt("CharacterConfigNiHao_" + ConfigPrefix, _selectedNiHao ? 1 : 0);
        }
    }

    /// <summary>
    /// Last selection applied by SetSkinOptionsInternal, written by SaveConfig and returned by
    /// GetSkinOptions.
    /// </summary>
    private int _selectedSkin = 0;
    private int _selectedHead = 0;
    private int _selectedHair = 0;
    private int _selectedBeard = 0;
    private int _selectedHairColor = 0;
    private int _selectedBeardColor = 0;
    private bool _selectedNiHao = false;

    /// <summary>
    /// Names of all part types in _partDatabase, in dictionary order.
    /// </summary>
    public string[] GetPartList()
    {        
        string[] ret = new string[_partDatabase.Count];
        _partDatabase.Keys.CopyTo(ret, 0);

        return ret;
    }

    /// <summary>
    /// Loads the character once the game config exists and applies its first outfit, setting
    /// readiness at the end.
    /// </summary>
    IEnumerator TryLoadCharacter()
    {        
        _characterReady = false;

        // Polled every 0.1 s rather than every frame.
        while (Config.ConfigActual == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (CharacterPrefab == null)
        {
            if (!string.IsNullOrEmpty(BundleName))
            {
                // With no prefab set, the bundle named BundleName is fetched from the CDN, and
                // SetAssetBundle records the result.
                AssetBundleManager.Instance.LoadAssetBundle("jusuario", BundleName, Config.CDN, 0, false, SetAssetBundle);

                float load_time = Time.time;

                // Waits a frame at a time for SetAssetBundle to set the loaded flag.
                while (!_assetBundleLoaded)
                {
                    yield return null;
                }

                Debug.Log("Downloaded asset bundle in " + (Time.time - load_time));
            }
            else
            {
                PRINOTRADebug.LogError("Character:TryLoadCharacter: Asset Bundle not set, won't load !");
                yield break;
            }
        }

        LoadCharacter();
        // Everything starts hidden, so only parts chosen by the config or the random outfit become
        // visible.
        this.HideAllParts();

        // ensure CDN string is set
        // before trying to load remote
        // character elements
        while (string.IsNullOrEmpty(Config.CDN))
        {
            yield return null;
        }

        // A missing saved config falls back to DefaultTexture on every part, with all parts still
        // hidden.
        if (DoLoadConfig)
        {
            if (!LoadConfig())
            {
                this.SetOverrideMaterial();
            }
        }
        else
        {
            // Random materials are picked and then overwritten with DefaultTexture, so only the
            // choice of visible parts remains.
            ShowRandom();
            SetOverrideMaterial();
        }        

        // The ball type is hidden whatever outfit was applied.
        this.HidePartType("balon");
        // Starts idle immediately with no fade; GoIdle then takes over, restarting it with a
        // random start point.
        PlayAnimation(IdleAnimationName, true, 0f, 1f, false);
        GoIdle();
        _characterReady = true;
    }

    /// <summary>
    /// A hair option: Pieza is the renderer name passed to ShowPart, or "hide" for no hair;
    /// Texturas is indexed by hair colour.
    /// </summary>
    [System.Serializable]
    public class Pelo
    {        
        public string Pieza;
        public Texture2D[] Texturas;
    }

    /// <summary>
    /// A head option: Pieza names the head renderer, TexturasPiel is indexed by skin, and Pelos
    /// lists the hair options available with this head.
    /// </summary>
    [System.Serializable]
    public class Cabeza
    {
        public string Pieza;
        public Texture2D[] TexturasPiel;
        public Pelo[] Pelos;
    }

    /// <summary>
    /// Indexed by the head value in SetSkinOptionsInternal.
    /// </summary>
    public Cabeza[] Cabezas;
    /// <summary>
    /// Indexed by the skin value; SetSkinType clamps into it, and ShowRandomSkin draws from its
    /// length.
    /// </summary>
    public Texture2D[] SkinTextures;    

    // SECTION: NI HAO SON

    void NiHaoMothaFuckas()
    {        
        // Seteamos todo usando la misma config calvo
        SetSkinOptionsInternal(3, 3, 2, 0, 0, 0);
        // Runs after the fixed-index call above, even if that call logged an error and returned,
        // and replaces the head texture.
        ShowPart("cabeza-4", NiHaoSkin, false);
        // Only this last call applies hide groups, once both overrides are in place.
        ShowPart("pelo-6", NiHaoHair, true);            
    }
}
