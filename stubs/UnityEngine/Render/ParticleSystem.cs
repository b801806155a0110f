// Stand-in for Unity's ParticleSystem: modules keep their values, play state follows Play/Stop and the duration; no particles exist.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
	public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }
	public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class ParticleSystem : Component
	{
		// Values of all modules live here; the module structs are views on it, as in Unity.
		sealed class Data
		{
			public float duration = 5f, simulationSpeed = 1f, gravityModifier;
			public bool loop = true, playOnAwake = true;
			public MinMaxCurve startSize = 1f, startLifetime = 5f, startSpeed = 5f, startDelay = 0f, startRotation = 0f;
			public MinMaxGradient startColor = Color.white;
			public int maxParticles = 1000;
			public ParticleSystemSimulationSpace simulationSpace;
			public bool emissionEnabled = true;
			public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
			public bool shapeEnabled = true;
			public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
			public float radius = 1f, angle = 25f, arc = 360f;
			public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;
			public bool sizeEnabled, separateAxes;
			public MinMaxCurve sizeX = 1f, sizeY = 1f, sizeZ = 1f;
			public bool colorEnabled;
			public MinMaxGradient colorOverLifetime = Color.white;
		}
		readonly Data m_Data = new Data();
		[System.NonSerialized] bool m_Started, m_Stopped, m_Paused;
		[System.NonSerialized] float m_PlayTime;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		// The pre-module properties the game still uses.
		public Color startColor { get { return m_Data.startColor.color; } set { m_Data.startColor = value; } }
		public float startSize { get { return m_Data.startSize.constant; } set { m_Data.startSize = value; } }
		public float startLifetime { get { return m_Data.startLifetime.constant; } set { m_Data.startLifetime = value; } }
		public float startSpeed { get { return m_Data.startSpeed.constant; } set { m_Data.startSpeed = value; } }
		public bool enableEmission { get { return m_Data.emissionEnabled; } set { m_Data.emissionEnabled = value; } }
		public float emissionRate { get { return m_Data.rateOverTime.constant; } set { m_Data.rateOverTime = value; } }
		public bool loop { get { return m_Data.loop; } set { m_Data.loop = value; } }
		public bool playOnAwake { get { return m_Data.playOnAwake; } set { m_Data.playOnAwake = value; } }
		public float duration { get { return m_Data.duration; } }

		// playOnAwake systems are playing from the start, like in Unity.
		public bool isPlaying
		{
			get
			{
				if (m_Paused || m_Stopped) return false;
				if (!m_Started) return m_Data.playOnAwake && gameObject != null && gameObject.activeInHierarchy;
				// Unity keeps a system playing while it still has live particles; this stub only
				// estimates that. A non-looping system counts as playing for duration plus the
				// largest constant start lifetime after Play, measured in Time.time, with
				// simulationSpeed and startDelay ignored. For example, duration 5 and
				// startLifetime 5 give 10 seconds.
				return m_Data.loop || Time.time - m_PlayTime < m_Data.duration + m_Data.startLifetime.constantMax;
			}
		}

		ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (!p.m_Paused && p.isPlaying && p.m_Started) continue;
				if (!p.m_Paused) p.m_PlayTime = Time.time;
				p.m_Started = true; p.m_Stopped = false; p.m_Paused = false;
			}
		}
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Targets(withChildren)) { p.m_Started = true; p.m_Stopped = true; p.m_Paused = false; }
		}
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.m_PlayTime = (restart ? Time.time : p.m_PlayTime) - t;
				p.m_Started = true; p.m_Stopped = false; p.m_Paused = true;
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem m_PS;
			internal MainModule(ParticleSystem ps) { m_PS = ps; }
			Data d { get { return m_PS.m_Data; } }
			public float duration { get { return d.duration; } set { d.duration = value; } }
			public bool loop { get { return d.loop; } set { d.loop = value; } }
			public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
			public float simulationSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
			public MinMaxCurve startSize { get { return d.startSize; } set { d.startSize = value; } }
			public float startSizeMultiplier { get { return d.startSize.constant; } set { d.startSize.constant = value; } }
			public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
			public MinMaxCurve startSpeed { get { return d.startSpeed; } set { d.startSpeed = value; } }
			public MinMaxCurve startDelay { get { return d.startDelay; } set { d.startDelay = value; } }
			public MinMaxCurve startRotation { get { return d.startRotation; } set { d.startRotation = value; } }
			public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
			/// <summary>
			/// Only the constant survives assignment here, so a curve or two-constant
			/// gravityModifier comes back as a plain constant, while Unity keeps the whole curve.
			/// </summary>
			public MinMaxCurve gravityModifier { get { return d.gravityModifier; } set { d.gravityModifier = value.constant; } }
			public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			Data d { get { return m_PS.m_Data; } }
			public bool enabled { get { return d.emissionEnabled; } set { d.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
			public float rateOverTimeMultiplier { get { return d.rateOverTime.constant; } set { d.rateOverTime.constant = value; } }
			public MinMaxCurve rateOverDistance { get { return d.rateOverDistance; } set { d.rateOverDistance = value; } }
			[System.Obsolete("Use rateOverTime")] public MinMaxCurve rate { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_PS;
			internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
			Data d { get { return m_PS.m_Data; } }
			public bool enabled { get { return d.shapeEnabled; } set { d.shapeEnabled = value; } }
			public ParticleSystemShapeType shapeType { get { return d.shapeType; } set { d.shapeType = value; } }
			public float radius { get { return d.radius; } set { d.radius = value; } }
			public float angle { get { return d.angle; } set { d.angle = value; } }
			public float arc { get { return d.arc; } set { d.arc = value; } }
			public Vector3 position { get { return d.shapePosition; } set { d.shapePosition = value; } }
			public Vector3 rotation { get { return d.shapeRotation; } set { d.shapeRotation = value; } }
			public Vector3 scale { get { return d.shapeScale; } set { d.shapeScale = value; } }
		}

		public struct SizeOverLifetimeModule
		{
			readonly ParticleSystem m_PS;
			internal SizeOverLifetimeModule(ParticleSystem ps) { m_PS = ps; }
			Data d { get { return m_PS.m_Data; } }
			public bool enabled { get { return d.sizeEnabled; } set { d.sizeEnabled = value; } }
			public bool separateAxes { get { return d.separateAxes; } set { d.separateAxes = value; } }
			public MinMaxCurve size { get { return d.sizeX; } set { d.sizeX = value; } }
			public float sizeMultiplier { get { return d.sizeX.curveMultiplier; } set { d.sizeX.curveMultiplier = value; } }
			public MinMaxCurve x { get { return d.sizeX; } set { d.sizeX = value; } }
			public MinMaxCurve y { get { return d.sizeY; } set { d.sizeY = value; } }
			public MinMaxCurve z { get { return d.sizeZ; } set { d.sizeZ = value; } }
			public float xMultiplier { get { return d.sizeX.curveMultiplier; } set { d.sizeX.curveMultiplier = value; } }
			public float yMultiplier { get { return d.sizeY.curveMultiplier; } set { d.sizeY.curveMultiplier = value; } }
			public float zMultiplier { get { return d.sizeZ.curveMultiplier; } set { d.sizeZ.curveMultiplier = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem m_PS;
			internal ColorOverLifetimeModule(ParticleSystem ps) { m_PS = ps; }
			Data d { get { return m_PS.m_Data; } }
			public bool enabled { get { return d.colorEnabled; } set { d.colorEnabled = value; } }
			public MinMaxGradient color { get { return d.colorOverLifetime; } set { d.colorOverLifetime = value; } }
		}

		public struct MinMaxCurve
		{
			ParticleSystemCurveMode m_Mode;
			float m_Min, m_Max, m_Multiplier;
			AnimationCurve m_CurveMin, m_CurveMax;

			public MinMaxCurve(float constant) : this() { m_Max = constant; m_Multiplier = 1f; }
			public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_Min = min; m_Max = max; m_Multiplier = 1f; }
			public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_Multiplier = multiplier; m_CurveMax = curve; }
			public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_Multiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }

			public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public float constant { get { return m_Max; } set { m_Max = value; } }
			public float constantMin { get { return m_Min; } set { m_Min = value; } }
			public float constantMax { get { return m_Max; } set { m_Max = value; } }
			public float curveMultiplier { get { return m_Multiplier; } set { m_Multiplier = value; } }
			public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
			public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
			public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }

			public float Evaluate(float time) { return Evaluate(time, 1f); }
			public float Evaluate(float time, float lerpFactor)
			{
				switch (m_Mode)
				{
					case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_Min, m_Max, lerpFactor);
					case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_Multiplier : 0f;
					case ParticleSystemCurveMode.TwoCurves: return Mathf.Lerp(m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f, m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f, lerpFactor) * m_Multiplier;
					default: return m_Max;
				}
			}
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			ParticleSystemGradientMode m_Mode;
			Color m_Min, m_Max;
			Gradient m_GradientMin, m_GradientMax;

			public MinMaxGradient(Color color) : this() { m_Max = color; }
			public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_Min = min; m_Max = max; }
			public MinMaxGradient(Gradient gradient) : this() { m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
			public MinMaxGradient(Gradient min, Gradient max) : this() { m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }

			public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public Color color { get { return m_Max; } set { m_Max = value; } }
			public Color colorMin { get { return m_Min; } set { m_Min = value; } }
			public Color colorMax { get { return m_Max; } set { m_Max = value; } }
			public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }
			public Gradient gradientMin { get { return m_GradientMin; } set { m_GradientMin = value; } }
			public Gradient gradientMax { get { return m_GradientMax; } set { m_GradientMax = value; } }

			public Color Evaluate(float time) { return Evaluate(time, 1f); }
			public Color Evaluate(float time, float lerpFactor)
			{
				switch (m_Mode)
				{
					case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_Min, m_Max, lerpFactor);
					case ParticleSystemGradientMode.Gradient: return m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
					case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(m_GradientMin != null ? m_GradientMin.Evaluate(time) : Color.white, m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white, lerpFactor);
					default: return m_Max;
				}
			}
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}
	}
}
