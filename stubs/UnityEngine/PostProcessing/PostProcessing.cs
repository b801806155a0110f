// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): settings, parameters, profiles, volumes, layers and renderers hold values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
	public enum PostProcessEvent { BeforeTransparent = 0, BeforeStack = 1, AfterStack = 2 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class PostProcessAttribute : Attribute
	{
		public readonly Type renderer;
		public readonly PostProcessEvent eventType;
		public readonly string menuItem;
		public readonly bool allowInSceneView;
		public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
		{
			this.renderer = renderer; this.eventType = eventType; this.menuItem = menuItem; this.allowInSceneView = allowInSceneView;
		}
	}

	public abstract class ParameterOverride
	{
		public bool overrideState;
	}

	[Serializable]
	public class ParameterOverride<T> : ParameterOverride
	{
		public T value;
		public ParameterOverride() : this(default(T), false) { }
		public ParameterOverride(T value) : this(value, false) { }
		public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
		public void Override(T x) { overrideState = true; value = x; }
		public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
	}

	[Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
	[Serializable] public sealed class IntParameter : ParameterOverride<int> { }
	[Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
	[Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
	[Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
	[Serializable] public sealed class Vector3Parameter : ParameterOverride<Vector3> { }
	[Serializable] public sealed class Vector4Parameter : ParameterOverride<Vector4> { }
	[Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }

	[Serializable]
	public class PostProcessEffectSettings : ScriptableObject
	{
		public bool active = true;
		public BoolParameter enabled = new BoolParameter { overrideState = true, value = false };

		public virtual bool IsEnabledAndSupported(PostProcessRenderContext context) { return enabled.value; }
	}

	public abstract class PostProcessEffectRenderer
	{
		protected bool m_ResetHistory = true;
		public virtual void Init() { }
		public virtual void ResetHistory() { m_ResetHistory = true; }
		public virtual void Release() { ResetHistory(); }
		public abstract void Render(PostProcessRenderContext context);
		internal abstract void SetSettings(PostProcessEffectSettings settings);
	}

	public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
	{
		public T settings { get; internal set; }
		internal override void SetSettings(PostProcessEffectSettings settings) { this.settings = (T)settings; }
	}

	public sealed class PropertySheet
	{
		public MaterialPropertyBlock properties { get; private set; }
		internal Material material { get; private set; }
		internal PropertySheet(Material material) { this.material = material; properties = new MaterialPropertyBlock(); }
		/// <summary>
		/// This only clears the property block, while the real sheet also destroys its material.
		/// </summary>
		internal void Release() { properties.Clear(); }
	}

	public sealed class PropertySheetFactory
	{
		readonly Dictionary<Shader, PropertySheet> m_Sheets = new Dictionary<Shader, PropertySheet>();
		public PropertySheet Get(string shaderName) { return Get(Shader.Find(shaderName)); }
		public PropertySheet Get(Shader shader)
		{
			if (shader == null) throw new ArgumentException(string.Format("Invalid shader ({0})", shader));
			PropertySheet sheet;
			if (!m_Sheets.TryGetValue(shader, out sheet)) { sheet = new PropertySheet(new Material(shader) { name = "PostProcess - " + shader.name }); m_Sheets.Add(shader, sheet); }
			return sheet;
		}
		public void Release() { foreach (PropertySheet s in m_Sheets.Values) s.Release(); m_Sheets.Clear(); }
	}

	public sealed class PostProcessRenderContext
	{
		public Camera camera { get; set; }
		public CommandBuffer command { get; set; }
		public RenderTargetIdentifier source { get; set; }
		public RenderTargetIdentifier destination { get; set; }
		public RenderTextureFormat sourceFormat { get; set; }
		public bool flip { get; set; }
		public PropertySheetFactory propertySheets { get; internal set; }
		public int width { get; set; }
		public int height { get; set; }
		public bool isSceneView { get; set; }
	}

	public static class RuntimeUtilities
	{
		/// <summary>
		/// Both overloads are empty here and queue nothing on the command buffer, while the stack
		/// records a fullscreen draw from source to destination.
		/// </summary>
		public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false) { }
		public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet) { }
	}

	public sealed class PostProcessProfile : ScriptableObject
	{
		public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
		public bool isDirty = true;

		public T AddSettings<T>() where T : PostProcessEffectSettings { return (T)AddSettings(typeof(T)); }
		public PostProcessEffectSettings AddSettings(Type type)
		{
			if (HasSettings(type)) throw new InvalidOperationException("Effect already exists in the stack");
			PostProcessEffectSettings effect = (PostProcessEffectSettings)CreateInstance(type);
			// Unlike the stack, which also switches the new effect's enabled parameter on, this
			// leaves it at its default of false, so IsEnabledAndSupported returns false until the
			// caller enables it.
			effect.name = type.Name;
			settings.Add(effect); isDirty = true;
			return effect;
		}
		public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
		{
			if (HasSettings(effect.GetType())) throw new InvalidOperationException("Effect already exists in the stack");
			settings.Add(effect); isDirty = true;
			return effect;
		}
		public void RemoveSettings<T>() where T : PostProcessEffectSettings { RemoveSettings(typeof(T)); }
		public void RemoveSettings(Type type) { isDirty |= settings.RemoveAll(s => s != null && s.GetType() == type) > 0; }
		public bool HasSettings<T>() where T : PostProcessEffectSettings { return HasSettings(typeof(T)); }
		public bool HasSettings(Type type) { foreach (PostProcessEffectSettings s in settings) if (s != null && s.GetType() == type) return true; return false; }
		public T GetSetting<T>() where T : PostProcessEffectSettings { foreach (PostProcessEffectSettings s in settings) if (s is T t) return t; return null; }
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings { outSetting = GetSetting<T>(); return outSetting != null; }
	}

	public sealed class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile sharedProfile;
		public bool isGlobal;
		public float blendDistance;
		public float weight = 1f;
		public float priority;
		[NonSerialized] PostProcessProfile m_Instance;

		// Like Unity, reading `profile` gives this volume its own copy of the shared profile.
		public PostProcessProfile profile
		{
			get
			{
				// With no shared profile this returns null and caches nothing, whereas the stack
				// hands back a new empty profile.
				if (m_Instance == null && sharedProfile != null)
				{
					m_Instance = ScriptableObject.CreateInstance<PostProcessProfile>();
					m_Instance.name = sharedProfile.name;
					foreach (PostProcessEffectSettings s in sharedProfile.settings) m_Instance.settings.Add(Instantiate(s));
				}
				return m_Instance;
			}
			set { m_Instance = value; }
		}
		public bool HasInstantiatedProfile() { return m_Instance != null; }
	}

	public sealed class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }

		public Transform volumeTrigger;
		public LayerMask volumeLayer;
		public bool stopNaNPropagation = true;
		public bool finalBlitToCameraTarget;
		public Antialiasing antialiasingMode;
		public bool isInitialized { get; private set; }

		// Public in the stack too: the game calls it to rebuild the layer after moving cameras.
		public void OnEnable() { isInitialized = true; }
		/// <summary>
		/// This only clears the flag, while the real layer also removes the command buffers it
		/// added to its camera.
		/// </summary>
		void OnDisable() { isInitialized = false; }
		/// <summary>
		/// This is empty here, while the real layer clears temporal history such as that of
		/// temporal antialiasing.
		/// </summary>
		public void ResetHistory() { }
	}

	[Serializable, PostProcess(typeof(BloomRenderer), PostProcessEvent.AfterStack, "Unity/Bloom")]
	public sealed class Bloom : PostProcessEffectSettings
	{
		public FloatParameter intensity = new FloatParameter { value = 0f };
		public FloatParameter threshold = new FloatParameter { value = 1f };
		public ColorParameter color = new ColorParameter { value = Color.white };
		public override bool IsEnabledAndSupported(PostProcessRenderContext context) { return enabled.value && intensity.value > 0f; }
	}

	internal sealed class BloomRenderer : PostProcessEffectRenderer<Bloom>
	{
		/// <summary>
		/// This is empty, so bloom never changes the image, unlike the stack's multi-pass bloom.
		/// </summary>
		public override void Render(PostProcessRenderContext context) { }
	}
}
