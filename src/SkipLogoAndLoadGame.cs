/*
 * Runs the boot sequence: a black fade driven from Update, then platform creation, then an async
 * load of the gameplay scene with its progress shown on a slider. Start launches the loader
 * directly. Init instead loads the logo scene additively and runs the loader once the logo time
 * has passed or a key is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class SkipLogoAndLoadGame : UnitySingleton<SkipLogoAndLoadGame>
{
    public string logoScene;
    public string mainGameplayScene;

    public float logoDuration;
    public GameObject loadingObj;

    public Slider progressBar;

    [SerializeField]
    private float _progress;

    public float fadeDuration = 1.5f;
    public Image fade;
    public AnimationCurve fadeAnimation;
    private Texture2D pixel;
    /// <summary>
    /// A negative value means no fade is running. Start sets it, and Update sets it back to -1 when
    /// the fade ends.
    /// </summary>
    private float fadeStartTime = -1;

    void Start()
    {
        fadeStartTime = Time.time;
        StartCoroutine(LoadMainGameplay());

        pixel = new Texture2D(1, 1);
        pixel.SetPixel(0, 0, Color.white);
        pixel.Apply();
    }

    void SetProgress(float progress)
    {
        _progress = progress;
        if (progressBar)
            progressBar.value = progress;
    }

    System.Collections.IEnumerator LoadMainGameplay()
    {
        // Waits two fade lengths before touching the platform, which is 3 s with the default of
        // 1.5.
        yield return new WaitForSeconds(fadeDuration * 2);

        try
        {
            //Begin initializing the platform...
            if (!Platform.exists)
            {
                Debug.Log("INIT ::::::::::: CREATING PLATFORM");
                Platform.CreateInstance();
            }
            else
            {
                Debug.Log("INIT ::::::::: CANNOT INIT PLATFORM AS IT ALREADY EXISTS");
            }
        }
        catch(Exception e)
        {
            Debug.LogError("INIT ::::::::::: FAILED: " + e.Message);
            Debug.LogException(e);
            // On failure the bar is shown full with a red disabled colour, and the coroutine
            // carries on to the wait below.
            if (progressBar)
            {
                progressBar.value = 1;
                progressBar.colors = new ColorBlock()
                {
                    disabledColor = Color.red
                };
            }
        }

        Debug.Log("INIT ::::::::::: WAITING FOR PLATFORM");

        //And wait until initialization completes untill we go back to the game...
        do
        {
            // The do-while waits at least one fixed step even when the platform is already ready.
            yield return new WaitForFixedUpdate();
        } while (!Platform.instance.IsReady);

        Debug.Log("INIT ::::::::::: PLATFORM IS READY");
        Debug.Log("INIT ::::::::::: LOADING MAIN GAMEPLAY");

        AsyncOperation loadOperation = SceneManager.LoadSceneAsync(mainGameplayScene, LoadSceneMode.Single);

        loadOperation.allowSceneActivation = true;
        loadOperation.priority = 1;

        do
        {
            SetProgress(loadOperation.progress);
            yield return new WaitForFixedUpdate();
        } while (!loadOperation.isDone);

        Debug.Log("INIT ::::::::::: LOADED GAMEPLAY, WAITING A BIT");

        yield return new WaitForSeconds(fadeDuration);

        Debug.Log("INIT ::::::::::: INIT FINISHED");

        yield return new WaitForFixedUpdate();

        // Removes only this component, not its GameObject, after the scene has loaded and a
        // further fade-length wait has passed.
        Destroy(this);
    }

    void Update()
    {
        if (fadeStartTime >= 0)
        {
            // This is the fraction of the fade elapsed, clamped at 1, and the curve maps it to the
            // overlay's alpha. With fadeDuration 1.5, 0.75 s in gives 0.5.
            float delta = (Time.time - fadeStartTime) / fadeDuration;

            if (delta >= 1)
            {
                delta = 1;
                fadeStartTime = -1;
            }

            float animation = fadeAnimation.Evaluate(delta);

            fade.color = new Color(0, 0, 0, animation);
        }
    }

    public void Init()
    {
        Debug.Log("Initializing Next Level Load...");

        if (string.IsNullOrEmpty(logoScene))
        {
            Debug.LogError("Cannot load next level as the scene text is empty!");
            return;
        }

        Debug.Log("Loading level " + logoScene);
        SceneManager.LoadScene(logoScene, LoadSceneMode.Additive);

        StartCoroutine(StartGameIfLogoHasFinishedOrSkipIsPressed());
    }

    System.Collections.IEnumerator StartGameIfLogoHasFinishedOrSkipIsPressed()
    {
        yield return new WaitForEndOfFrame();

        if (loadingObj != null)
        {
            loadingObj.SetActive(false);
        }

        // logoDuration is compared with time since the app started, not since Init. A value of 5
        // reached at 2 s waits about 3 s more, and a value already passed skips the wait.
        float startTime = logoDuration;
        while (Time.realtimeSinceStartup < startTime)
        {
            if (InControl.InputManager.AnyKeyIsPressed || Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Escape))
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        if (loadingObj != null)
        {
            loadingObj.SetActive(true);
        }
        // Yielding the enumerator runs the loader as a nested coroutine, so this one resumes only
        // after it finishes.
        yield return (LoadMainGameplay());
    }
}
