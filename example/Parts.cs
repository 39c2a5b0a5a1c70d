// The scene editor's part: small builders for the objects that the scenes repeat (an object, a
// text, a button wired as in the inspector, a panel, a slime).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Parts
{
	public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, bool active = true, params Type[] types)
	{
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.localPosition = new Vector3(x, y);
		go.SetActive(active);
		return go;
	}

	public static GameObject Panel(string name, GameObject parent, bool active = true) { return Obj(name, parent, 0, 0, active); }

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static Text Label(string name, GameObject parent, string text = "", bool active = true, params Type[] types)
	{
		var label = Add<Text>(Obj(name, parent, 0, 0, active, types));
		label.text = text;
		return label;
	}

	/// <summary>A button whose onClick calls each target's method in turn, with a click sound.</summary>
	public static Button Button(string name, GameObject parent, params (UnityEngine.Object target, string method, object[] args)[] calls)
	{
		var go = Obj(name, parent, 0, 0, true, typeof(AudioSource), typeof(ButtonSound));
		var button = Add<Button>(go);
		button.onClick.AddListener(go.GetComponent<ButtonSound>(), "playSound");
		foreach (var call in calls) button.onClick.AddListener(call.target, call.method, call.args);
		return button;
	}

	/// <summary>A button carrying a script of its own, whose method it calls.</summary>
	public static T ButtonWith<T>(string name, GameObject parent, string method) where T : MonoBehaviour
	{
		var button = Button(name, parent);
		var script = Add<T>(button.gameObject);
		button.onClick.AddListener(script, method);
		return script;
	}

	public static (UnityEngine.Object, string, object[]) On(UnityEngine.Object target, string method, params object[] args) { return (target, method, args); }

	public static InputField Input(string name, GameObject parent, string text = "")
	{
		var field = Add<InputField>(Obj(name, parent));
		field.textComponent = Label(name + "Text", field.gameObject);
		field.text = text;
		return field;
	}

	public static BoxCollider2D Box(string name, GameObject parent, float x, float y, float width, float height, int layer = 0, bool trigger = false)
	{
		var go = Obj(name, parent, x, y);
		go.layer = layer;
		var box = Add<BoxCollider2D>(go);
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A slime body: layer 11, its feet on the floor, skins (dome colliders, off) and an eye whose pupil looks at the ball.</summary>
	public static GameObject Slime(string name, GameObject parent, float x, string skinName, int skins, bool active = true)
	{
		var slime = Obj(name, parent, x, -2.7f, active, typeof(AudioSource));
		slime.layer = 11;
		var body = Add<Rigidbody2D>(slime);
		body.mass = 750;
		body.gravityScale = 3;
		var feet = Add<BoxCollider2D>(slime);
		feet.size = new Vector2(1.6f, 0.1f);
		feet.offset = new Vector2(0, -0.35f);
		for (var i = 0; i < skins; i++) Skin(skinName + i, slime, false);
		Add<LookingEye>(Obj("Pupil", Obj("Eye", slime, x < 0 ? 0.35f : -0.35f, 0.2f)));
		return slime;
	}

	/// <summary>Half a circle of radius 0.8 on the slime's base, 0.8 below its top.</summary>
	static readonly Vector2[] Dome = Enumerable.Range(0, 13).Select(i => i * 15).Select(a => new Vector2(0.8f * (float)Math.Cos(a * Math.PI / 180), 0.8f * (float)Math.Sin(a * Math.PI / 180) - 0.4f)).ToArray();

	/// <summary>A skin: the slime's dome, the collider the ball bounces off.</summary>
	public static GameObject Skin(string name, GameObject slime, bool active)
	{
		var skin = Obj(name, slime, 0, 0, active);
		skin.layer = 11;
		Add<PolygonCollider2D>(skin).points = Dome;
		return skin;
	}

	/// <summary>A player's slime: the scripts a player's slime carries, those for control off until Rules turns them on.</summary>
	public static GameObject PlayerSlime(string name, GameObject parent, float x, int viewId, bool active = true)
	{
		var slime = Slime(name, parent, x, "Skin", 10, active);
		Add<PhotonView>(slime).viewID = viewId;
		var network = Add<NetworkCharacterCustom>(slime);
		network.skinList = new GameObject[10];
		for (var i = 0; i < 10; i++) network.skinList[i] = slime.transform.Find("Skin" + i).gameObject;
		Add<PhotonRigidbody2DView>(slime);
		Add<Character>(slime).enabled = false;
		var touch = Add<CharacterTouch>(slime);
		touch.enabled = false;
		touch.limits = x < 0 ? new[] { -7.1f, 0.1f } : new[] { 1.9f, 9.1f };
		Add<GUIjoystick>(slime).enabled = false;
		var ai = Add<SlimeAI>(slime);
		ai.enabled = false;
		ai.limits = x < 0 ? new[] { -8.1f, -0.9f } : new[] { 0.9f, 8.1f };
		return slime;
	}
}
