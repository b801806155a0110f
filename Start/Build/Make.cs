// Small helpers the scene builders use to make GameObjects, components and placeholder assets.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Make
{
	/// <summary>
	/// A root object of the scene being built. The engine wakes the roots of a scene after its
	/// builder ran, in the order they were made, so builders make roots in the order they need.
	/// </summary>
	public static GameObject Root(string name, bool ui = false)
	{
		return ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
	}

	public static GameObject Child(GameObject parent, string name, bool ui = false)
	{
		GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	public static GameObject UiChild(GameObject parent, string name)
	{
		return Child(parent, name, true);
	}

	public static T Add<T>(GameObject g) where T : Component
	{
		return g.AddComponent<T>();
	}

	/// <summary>Adds a component of a game class that is not public (the start cannot name it).</summary>
	public static Component Add(GameObject g, string typeName)
	{
		return g.AddComponent(typeof(GameController).Assembly.GetType(typeName, true));
	}

	/// <summary>A child holding only the given component.</summary>
	public static T Part<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(RectTransform).IsAssignableFrom(typeof(T)) || typeof(Graphic).IsAssignableFrom(typeof(T))).AddComponent<T>();
	}

	/// <summary>A child with blank art: a mesh, its renderer with a blank material, and a mesh collider when solid.</summary>
	public static MeshRenderer Mesh(GameObject parent, string name, bool collider = false)
	{
		GameObject g = Child(parent, name);
		Add<MeshFilter>(g);
		MeshRenderer r = Add<MeshRenderer>(g);
		r.sharedMaterial = Material();
		if (collider)
		{
			Add<MeshCollider>(g);
		}
		return r;
	}

	public static Text Text(GameObject parent, string name, string text = "")
	{
		Text t = UiChild(parent, name).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(GameObject parent, string name)
	{
		Image i = UiChild(parent, name).AddComponent<Image>();
		i.sprite = Sprite();
		return i;
	}

	/// <summary>A root UI canvas with its RectTransform sized to the reference screen.</summary>
	public static Canvas Canvas(string name)
	{
		return CanvasOn(Root(name, true));
	}

	public static Canvas CanvasOn(GameObject g)
	{
		Canvas c = g.AddComponent<Canvas>();
		((RectTransform)g.transform).sizeDelta = new Vector2(1920, 1080);
		return c;
	}

	/// <summary>An inactive holder for prefabs: its children are templates for Instantiate.</summary>
	public static GameObject Prefabs(string name)
	{
		GameObject g = Root(name);
		g.SetActive(false);
		return g;
	}

	/// <summary>Sets a private serialized field, as the inspector does.</summary>
	public static void Set(object target, string field, object value)
	{
		Type t = target.GetType();
		while (t != null)
		{
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
			t = t.BaseType;
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>A term holding the given English text.</summary>
	public static LocalizedTerm Term(string text)
	{
		LocalizedTerm t = Localization.GetTemporaryTerm(text);
		t.name = text;
		return t;
	}

	/// <summary>Blank placeholder art.</summary>
	public static Sprite Sprite()
	{
		return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	/// <summary>A silent one-second clip.</summary>
	public static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	public static AudioClip[] Clips(string name)
	{
		return new AudioClip[] { Clip(name) };
	}

	public static Material Material()
	{
		return new Material(Shader.Find("Standard"));
	}

	public static AnimationCurve Linear(float from = 0, float to = 1)
	{
		return AnimationCurve.Linear(0, from, 1, to);
	}
}
