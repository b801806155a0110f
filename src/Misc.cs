/*
 * Small Unity helpers that share one file. A menu button jumps to an enlarged scale and eases back
 * each frame. A clearer forwards a radius to a Cleaner singleton. Extension methods read and write
 * particle emission. Resolution and fullscreen choices are saved in UserPrefs as Resolution
 * strings and parsed back into widths and heights. A freezer zeroes and later restores the
 * velocities of registered 2D rigidbodies while paused. A scene loader loads one level additively
 * beside a main scene, reporting progress text and raising events, and two components set renderer
 * sorting order at Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MenuButtonPulse: MonoBehaviour
{
    /// <summary>
    /// Captured at Start, so the scale the object has at that moment becomes the resting size every
    /// pulse decays back to.
    /// </summary>
    private Vector3 baseScale;
    public float speed = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        baseScale = this.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves a fixed fraction of the remaining gap each frame. With speed 0.5 a pulse of 1.75
        // becomes 1.375, then 1.1875, approaching the base scale.
        this.transform.localScale = Vector3.Lerp(this.transform.localScale, baseScale, speed);
    }

    /// <summary>
    /// Sets the scale relative to the captured base, not the current scale, so repeated pulses do
    /// not compound.
    /// </summary>
    public void SetScale(float scale = 1.75f)
    {
        this.transform.localScale = baseScale * scale;
    }

    public void Pulse()
    {
        SetScale();
    }
}

public class ObjectClearerRadius : MonoBehaviour
{
    public LayerMask layerMask;
    public float defaultRadius = 4;

    public void Clear()
    {
        // Passes this object's world position and defaultRadius on to the Cleaner instance, which
        // does the actual clearing.
        GameEventSingleton<Cleaner>.instance.CleanRadiusRaycast(transform.position, defaultRadius, -1);
    }
}

//This is just a bunch of extending functions in order to get/set the emission rate of EXISTING particle systems, in a CLEANER way.

public static class ParticleSystemEmissionRate
{
    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        // The emission module is a struct handle. Setting a property on the local copy still
        // writes through to the particle system, so no reassignment is needed here.
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    }

    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        var emission = particleSystem.emission;
        // Only the constant maximum is read, so a rate set as a curve or random range is reported
        // by that one value.
        return emission.rate.constantMax;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        var emission = particleSystem.emission;
        // The rate is a MinMaxCurve struct. It must be copied, changed, and assigned back, or the
        // change is lost.
        var rate = emission.rate;
        rate.constantMax = emissionRate;
        emission.rate = rate;
    }
}

public class Resolutions : MonoBehaviour
{
    public static void Init()
    {
        // Fullscreen defaults to "On" when nothing has been saved yet.
        Screen.fullScreen = Settings.ParseBool(UserPrefs.GetString(Settings.Key(Setting.FullScreen),"On"));

        // "none" is the sentinel meaning no resolution has ever been stored.
        var r = UserPrefs.GetString(Settings.Key(Setting.Resolution), "none");
        Debug.LogError(r);
        if ( r != "none" )
        {
            //we have set the resolution here previously, go there.
            //we might have chosen '*', which means its always current
            Debug.LogError("setting has changed, go to set(" + r + ")");
            Set(r);
        }
        else
        {
            //never had a setting, lets save the current.
            UserPrefs.SetString(Settings.Key(Setting.Resolution), Screen.currentResolution.ToString());
            UserPrefs.SetString(Settings.Key(Setting.FullScreen), "On");
            Debug.LogError("first time run set to :" + Screen.currentResolution.ToString());
        }
    }

    public static List<SettingsUI.Item.Value> GetList()
    {
        var list = new List<SettingsUI.Item.Value>();
        // Each resolution the screen reports becomes one selectable settings entry.
        Resolution[] resolutions = Screen.resolutions;
        foreach ( Resolution resolution in resolutions )
        {
            // The key stays the unmarked ToString text, so a saved choice can still be parsed.
            // Only the display text gets the marker.
            var r = resolution.ToString();
            var text = r;
            if (resolution.Equals(Screen.currentResolution))
            {
                // Marks the entry that matches the current resolution.
                text += " * ";
            }
            var value = new SettingsUI.Item.Value()
            {
                key = r,
                text = Localization.GetTemporaryTerm(text)
            };
            list.Add(value);
        }
        return list;
    }

    /// <summary>
    /// if parseMe is null or empty, will set to the last value issues by the setting.
    /// </summary>
    /// <param name="parseMe"></param>
    public static void Set (string parseMe = null)
    {
        // Falls back to the stored setting when no string is given.
        if (string.IsNullOrEmpty(parseMe))
        {
            //lookup the saved player pref.
            parseMe = UnitySingleton<Settings>.instance.GetString(Setting.Resolution, true);
        }

        int x, y;

        Parse(parseMe, out x, out y);

        Debug.LogError("set: " + x + " x " + y);

        // A zero means that width or height failed to parse. In that case the resolution is left
        // unchanged and fullscreen keeps its current state.
        if ( x != 0 && y != 0)
        {
            Screen.SetResolution(x, y, Screen.fullScreen);
        }
    }

    /// <summary>
    /// A single player pref for setting whether we currently have an dynamic
    /// resolution setting applied (that way it adapts to wider/taller screens)
    /// Or if its a fixed setting.
    /// This way later changes to the resolution as a dynamic one will get applied,
    /// while fixed ones will stay fixed unless changed in the options panels here.
    /// </summary>
    public static bool SettingHasChanged(string settingValue = null)
    {
        if (string.IsNullOrEmpty(settingValue))
        {
            settingValue = UnitySingleton<Settings>.instance.GetString(Setting.Resolution, true);
        }

        // The sentinel for no stored resolution counts as unchanged.
        if ( settingValue == "none")
        {
            return false;
        }

        int x, y;

        Parse(settingValue, out x, out y);

        // Both width and height must differ. A saved 1920 x 1080 against a current 1920 x 1200
        // returns false.
        return x != Screen.currentResolution.width && y != Screen.currentResolution.height;
    }

    //ex: 1920 x 1080 @ 60 Hz
    //note: can also end with  " 60Hz"
    private static void Parse ( string parseMe, out int x, out int y )
    {
        //cut off the string at th 'x'
        int startOfHz = parseMe.IndexOf('x');
        // Traced on "1920 x 1080 @ 60Hz": 'x' is at 5 and '@' at 12, so endOfHz is 11.
        int endOfHz = parseMe.IndexOf('@') -1;
        // Drops the space before 'x', which gives "1920".
        string xStr = parseMe.Substring(0, startOfHz-1);
        // Takes 5 characters from index 6, which gives " 1080". TryParse accepts the leading
        // space.
        string yStr = parseMe.Substring(startOfHz+1, (endOfHz - startOfHz) - 1);

        // A failed parse leaves the value at 0, which Set treats as "do nothing".
        Int32.TryParse(xStr, out x);
        Int32.TryParse(yStr, out y);
    }

    public static void SetFullScreen ( bool value )
    {
        Screen.fullScreen = value;
    }
}

public class RigidbodyFreezer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The last freezer to wake becomes the shared one.
    /// </summary>
    public static RigidbodyFreezer instance;
    private bool paused;
    /// <summary>
    /// Only the bodies in this list are frozen. Bodies created later must be added through
    /// RegisterRB.
    /// </summary>
    List<RB> rbs;
    /// <summary>
    /// Value of paused on the previous physics tick. It is used to detect the first paused tick and
    /// the first resumed tick.
    /// </summary>
    bool previouslyPaused;

    public class RB
    {
        public Rigidbody2D rb;
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>
        /// Zeroes motion but keeps the recorded velocities, so UnPause can restore them.
        /// </summary>
        public void Pause()
        {
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }

        public void UnPause()
        {
            rb.velocity = velocity;
            rb.angularVelocity = angularVelocity;
        }

        public void RecordState()
        {
            velocity = rb.velocity;
            angularVelocity = rb.angularVelocity;
        }
    }


    private void Awake()
    {
        instance = this;
        rbs = new List<RB>();
        Rigidbody2D[] rbs2 = FindObjectsOfType<Rigidbody2D>();
        foreach (Rigidbody2D _rb in rbs2)
        {
            // Bodies asleep at Awake are left out. They can still be added later with RegisterRB.
            if (_rb.IsSleeping()) continue;
            rbs.Add(new RB { rb = _rb });
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void ReleaseAll()
    {
        // Empties the list. Any recorded velocities are dropped, so those bodies are not restored
        // on resume.
        rbs.Clear();
    }

    /// <summary>
    /// Linear scan by reference keeps a body from being added twice.
    /// </summary>
    public void RegisterRB(Rigidbody2D rb)
    {
        for (int i = 0; i < rbs.Count; i++)
        {
            if (rbs[i].rb == rb) return;
        }
        // A body registered while already paused never records its state, so it resumes with zero
        // velocity.
        rbs.Add(new RB { rb = rb });
    }

    void FixedUpdate()
    {
        if (paused)
        {
            for (int i = 0; i < rbs.Count; i++)
            {
                // Velocities are captured only on the first paused tick. Later ticks would
                // otherwise record the zeros set below.
                if (!previouslyPaused) rbs[i].RecordState();
                // Zeroing runs on every paused tick, so any velocity gained during a physics step
                // is cleared again.
                rbs[i].Pause();
            }
        }
        else
        {
            // Restoring happens once, on the first tick after resuming.
            if (previouslyPaused)
            {
                for (int i = 0; i < rbs.Count; i++)
                {
                    rbs[i].UnPause();
                }
            }
        }
        previouslyPaused = paused;
    }
}

public delegate void SceneLoaderEvent(string level);

/// <summary>
/// Loads levels in the form of scenes to and from the main game scene (the "hub", of sorts)
/// </summary>
public class SceneLoader : UnitySingleton<SceneLoader>
{
    private Scene _mainScene;
    /// <summary>
    /// Null when no level is loaded. The hasLevel, levelName and levelPath properties all derive
    /// from this field.
    /// </summary>
    private Scene? _loadedScene;

    /// <summary>
    /// If true, tells the SceneLoader that one of the levels is taking a long time to
    /// load, which in turn simulates a longer load for all loads
    /// </summary>
    private bool _simulateLongLoad;

    private bool _loading;
    private float _loadProgress;

    /// <summary>
    /// The main scene is found by this name in Start, and IsMainScene compares scene names against
    /// it.
    /// </summary>
    [UnityEngine.SerializeField]
    private string mainSceneName = "MainGameplay";

    [UnityEngine.SerializeField]
    private string loadedSceneName = string.Empty;

    public bool log = true;

    public float LoadProgress { get { return _loadProgress; } }

    public LocalizedTerm TermLoadingLevel;
    public LocalizedTerm TermLoadingData;
    public LocalizedTerm TermActivatingData;
    public LocalizedTerm TermSettingCurrentScene;
    public LocalizedTerm TermUpdatingLinkedReferences;
    public LocalizedTerm TermFinished;

    private string _loadingMessage = "Loading Level";
    public string LoadingMessage
    {
        get
        {
            // Outside debug builds the message is hidden unless Globals.showSceneLoadingText is
            // set.
            return (Debug.isDebugBuild == false && Globals.showSceneLoadingText == false) ? string.Empty : _loadingMessage;
        }
    }

    public void SetProgress ( string step, float percent )
    {
        _loadingMessage = step;
        _loadProgress = percent;
    }

    public bool IsLoading { get { return _loading; } }

    private string _loadingName = string.Empty;
    public string LoadingName
    {
        get
        {
            return _loadingName;
        }
    }

    public event SceneLoaderEvent OnLevelLoading;
    public event SceneLoaderEvent OnLevelLoaded;
    public event SceneLoaderEvent OnLevelUnloading;
    public string levelName
    {
        get
        {
            return !_loadedScene.HasValue ? string.Empty : _loadedScene.Value.name;
        }
    }
    public string levelPath
    {
        get
        {
            return !_loadedScene.HasValue ? string.Empty : _loadedScene.Value.path;
        }
    }
    public Scene? level
    {
        get
        {
            return _loadedScene;
        }
        private set
        {
            // Keeps the serialized loadedSceneName in step with the current level. It becomes
            // empty when the level is cleared.
            _loadedScene = value;
            loadedSceneName = levelName;
        }
    }
    public bool hasLevel
    {
        get
        {
            return _loadedScene.HasValue;
        }
    }

    public bool allowCrossSceneSelection = false;

    private void Start()
    {
        // Resolved once here. Later unloads activate this scene and exclude it from being
        // unloaded.
        _mainScene = SceneManager.GetSceneByName(mainSceneName);
        _loadingMessage = TermLoadingLevel;
        Debug.Log("Unloading all scenes inititally...");
        // Clears any other scenes that are open at startup, leaving only the main scene.
        StartCoroutine(UnloadAllAsync());
    }

    public IEnumerator Reload()
    {
        Debug.Log("Reloading Level...");
        if (IsLoaded(levelName) == false)
        {
            Debug.LogError("Cannot reload " + levelName + " as it isn't loaded yet. Did you mean to call a load function?");
            yield break;
        }
        // The name is copied before Unload, because Unload clears the level and levelName then
        // becomes empty.
        string sceneName = levelName;
        _loadingName = levelName;
        // IsLoading is raised before the unload, so observers see loading during the whole reload.
        _loading = true;
        yield return new WaitForEndOfFrame();
        yield return Unload();
        yield return InternalLoad(sceneName);
    }

    public IEnumerator Load(string sceneName)
    {
        if (IsLoaded(sceneName))
        {
            Debug.LogError("Cannot load the level '" + levelName +
                "' as it is already loaded! Did you mean to call a reload function?");
            // Asking for a scene that is already loaded logs an error, then falls through to a
            // full reload.
            yield return Reload();
        }
        else
        {
            yield return InternalLoad(sceneName);
        }
    }

    private IEnumerator InternalLoad ( string sceneName )
    {
        _loadProgress = 0f;
        _loadingName = sceneName;
        _loading = true;
        _loadingMessage = TermLoadingData;
        if (OnLevelLoading != null)
        {
            OnLevelLoading(_loadingName);
        }
        // Waits one physics tick so OnLevelLoading handlers can react before any unloading begins.
        yield return new WaitForFixedUpdate();
        
        if (hasLevel)
        {
            yield return Unload();
        }

        var operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        // Holding activation makes Unity stop reporting progress at 0.9 until activation is
        // allowed.
        operation.allowSceneActivation = false;

        while (operation.progress < 0.9f)
        {
            // Maps the 0–0.9 loading phase onto the first half of the bar. A progress of 0.45
            // shows as 0.25.
            _loadProgress = (operation.progress / 0.9f) / 2;

            yield return new WaitForEndOfFrame();
        }

        _loadingMessage = TermActivatingData;
        _loadProgress = 0.5f;
        yield return new WaitForFixedUpdate();
        operation.allowSceneActivation = true;
        // Waits until activation completes, so the new scene exists in SceneManager.
        yield return operation;

        _loadingMessage = TermSettingCurrentScene;
        _loadProgress = 0.6f;
        yield return new WaitForFixedUpdate();
        // Takes the scene at the highest index as the new level, relying on the additive load
        // having appended it.
        level = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
        if (log)
        {
            Debug.Log("Loaded: " + levelName);
        }

        // Makes the level the active scene, so objects created from here on, including by the
        // track generator, belong to it.
        ActivateLevel();

        yield return new WaitForFixedUpdate();

        if (TrackGenerator.exists)
        {
            yield return TrackGenerator.instance.GenerateTrack();
            yield return new WaitForFixedUpdate();
        }

        _loadingMessage = TermUpdatingLinkedReferences;
        _loadProgress = 0.8f;
        yield return new WaitForFixedUpdate();
        if (OnLevelLoaded != null)
        {
            // Handlers receive the requested name, which may be a path rather than the scene's own
            // name.
            OnLevelLoaded(sceneName);
        }
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        _loadingMessage = TermFinished;
        _loadProgress = 1;
        _loadingName = string.Empty;
        // The loading flag is cleared only after the extra physics ticks that follow
        // OnLevelLoaded.
        _loading = false;
        yield return new WaitForFixedUpdate();
    }

    public IEnumerator Unload()
    {
        if (log)
        {
            Debug.Log("Unloading the current level!");
        }

        if (hasLevel == false)
        {
            Debug.LogWarning("Cannot unload no level!");
            yield break;
        }

        // Switches to the main scene first, so the main scene is active once the level is gone.
        ActivateMain();

        if (level == null || level.Value.isLoaded == false || level.Value.IsValid() == false)
        {
            Debug.LogWarning("Trying to unload a non-loaded or invalid level!");
            yield break;
        }

        if ( OnLevelUnloading != null )
        {
            // Raised before the unload starts, while the level's objects still exist.
            OnLevelUnloading(level.Value.name);
        }

        AsyncOperation operation = SceneManager.UnloadSceneAsync(level.Value);

        yield return operation;

        // Cleared only after the unload finishes, so hasLevel stays true until then.
        level = null;

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator UnloadAllAsync()
    {
        yield return UnloadAllExcludeAsync(_mainScene);
    }

    public IEnumerator UnloadAllExcludeAsync(Scene exclude)
    {
        if (log)
        {
            Debug.Log("SceneLoader: Unloading All Async... (Exlude: " + exclude.name + ")");
        }

        // Scenes are collected first and unloaded afterwards, so the index walk over SceneManager
        // is not disturbed by unloading.
        List<Scene> scenes = new List<Scene>();

        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene iScene = SceneManager.GetSceneAt(i);
            // Matching is by build index, so any scene sharing the excluded scene's index is also
            // skipped.
            if (exclude.buildIndex == iScene.buildIndex)
            {
                continue;
            }
            if (IsMainScene(iScene) == false && iScene.isLoaded && iScene.IsValid())
            {
                scenes.Add(iScene);
            }
        }

        SceneManager.SetActiveScene(_mainScene);

        List<AsyncOperation> operations = new List<AsyncOperation>();

        for (int i = 0; i < scenes.Count; i++)
        {
            if (OnLevelUnloading != null)
            {
                OnLevelUnloading(scenes[i].name);
            }
            if (log)
            {
                Debug.Log("SceneLoader: Unloading " + scenes[i].name);
            }
            // All unloads are started before any is awaited, so they can run together.
            operations.Add(SceneManager.UnloadSceneAsync(scenes[i]));
        }

        for (int i = 0; i < operations.Count; i++)
        {
            yield return operations[i];
        }

        yield return new WaitForEndOfFrame();

        Debug.Log("Finished unloading all scenes!");
    }

    public Scene GetMainScene()
    {
        return _mainScene;
    }

    /// <summary>
    /// Returns the currently loaded or main scene if not loaded.
    /// </summary>
    /// <returns></returns>
    public Scene GetActiveScene ()
    {
        // This is not SceneManager's active scene. It returns the loaded level if there is one,
        // otherwise the main scene.
        return _loadedScene == null ? _mainScene : _loadedScene.Value;
    }

    public void MoveGameObjectToActiveScene ( GameObject go )
    {
        MoveGameObjectToScene(go, GetActiveScene());
    }

    public void MoveGameObjectToScene ( GameObject go, Scene scene )
    {
        SceneManager.MoveGameObjectToScene(go, scene);
    }

    public bool ActivateLevel()
    {
        if (hasLevel == false)
        {
            return false;
        }
        // Returns false when there is no level. Otherwise returns the result of
        // SceneManager.SetActiveScene.
        return SceneManager.SetActiveScene(level.Value);
    }

    public bool ActivateMain()
    {
        return SceneManager.SetActiveScene(_mainScene);
    }

    public bool IsLoaded(string sceneName)
    {
        if (hasLevel == false)
        {
            return false;
        }
        // Matches either the scene's name or its asset path.
        return (sceneName == levelName || sceneName == levelPath);
    }

    public bool IsMainScene(Scene scene)
    {
        return IsMainScene(scene.name);
    }

    public bool IsMainScene(string level)
    {
        // Compares by name only.
        return (level == mainSceneName);
    }
}

public class SetRenderOrder : MonoBehaviour
{
    public int sortingOrder;
    private void Start()
    {
        var particles = GetComponent<Renderer>();
        // Applied once at Start to the first Renderer on this object.
        particles.sortingOrder = sortingOrder;
    }

    private void Update()
    {

    }
}

public class SetRenderOrderSpecificRenderer : MonoBehaviour
{
    public int sortingOrder;
    public Renderer renderer;
    public string sortingLayerName = string.Empty;
    private void Start()
    {
        // An empty layer name leaves the renderer's sorting layer unchanged. Only the order is
        // then applied.
        if ( sortingLayerName != string.Empty)
        {
            renderer.sortingLayerName = sortingLayerName;
        }

        renderer.sortingOrder = sortingOrder;
    }
}
