// The world a test plays in: a fresh engine stand-in in its own folder (saves and prefs too), a recorder of the
// scenes the game asks for, and the loop run for game seconds. Tests run one at a time: the engine is static.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
	public static readonly List<string> LoadedScenes = new List<string>();

	// Scenes the test builds itself when the game loads them, by name, as the scene would hold its objects
	public static readonly Dictionary<string, Action> SceneContents = new Dictionary<string, Action>();

	public static string Folder { get; private set; }

	// The game's servers are not here: their settings point at this machine, where nothing answers (a test that
	// needs one starts its own and points the setting at it)
	static readonly string[] ServerSettings = { "GAME_SERVER_URL", "GAME_CONFIG_SERVER_URL", "GAME_CONFIG_URL" };
	const string NoServer = "http://127.0.0.1:9/";

	// The game's static state that a new run of the game starts with: the cloud's key table, which each cloud
	// manager's Awake fills, as it was before any test
	static readonly FieldInfo CloudKeys = typeof(IDCloudGameSpecific).GetField("m_vKeys", BindingFlags.NonPublic | BindingFlags.Static);
	/// <summary>
	/// Copied once, before any test, so the snapshot stays untouched by each manager's Awake; every
	/// Start restores a fresh copy of it.
	/// </summary>
	static readonly object InitialCloudKeys = Activator.CreateInstance(CloudKeys.FieldType, CloudKeys.GetValue(null));

	public static void Start()
	{
		// A new folder for each Start keeps saves and prefs from one test out of the next.
		Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Folder, "Save"));
		// Relative paths, such as the Save folder, resolve inside the test's folder.
		Directory.SetCurrentDirectory(Folder);
		EngineLoop.Reset(Folder);
		foreach (string strSetting in ServerSettings)
		{
			Environment.SetEnvironmentVariable(strSetting, NoServer);
		}
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-GB");	// an English system, whose language the game takes
		Rewired.ReInput.Reset();
		SteamSocial.Reset();
		LoadedScenes.Clear();
		SceneContents.Clear();
		// Every requested scene is recorded and counts as loaded, even one the test gives no
		// contents.
		EngineLoop.SceneBuilder = name =>
		{
			LoadedScenes.Add(name);
			Action build;
			if (SceneContents.TryGetValue(name, out build))
			{
				build();
			}
			return true;
		};
		PlayerPrefsWrapper.DeleteAll();
		CloudKeys.SetValue(null, Activator.CreateInstance(CloudKeys.FieldType, InitialCloudKeys));
	}

	public static void Run(float seconds)
	{
		EngineLoop.Run(seconds, 1f / 60f);
	}

	public static void Frame()
	{
		EngineLoop.Step(1f / 60f);
	}

	// An object built as a prefab is (fields set before Awake); Instantiate it to bring it into the scene
	public static GameObject Prefab(string name, Action<GameObject> setup)
	{
		using (EngineLoop.AssetScope())
		{
			GameObject go = new GameObject(name);
			setup(go);
			return go;
		}
	}

	public static GameObject Spawn(string name, Action<GameObject> setup)
	{
		// The prefab stays as it was; Unity appends "(Clone)" to the copy's name, so the name is
		// set back.
		GameObject go = UnityEngine.Object.Instantiate(Prefab(name, setup));
		go.name = name;
		return go;
	}

	// A scene object made from its prefab: a script, set up, its other fields filled as Wire fills them
	public static T Singleton<T>(Action<T> setup = null) where T : MonoBehaviour
	{
		return Spawn(typeof(T).Name, go =>
		{
			T t = go.AddComponent<T>();
			if (setup != null)
				setup(t);
			Wire(t);
		}).GetComponent<T>();
	}

	// A stage loaded as a confirmed difficulty loads it: through the persistent loading screen, with its hints, and
	// Select on the first pad to go on
	public static void LoadStage(string strStage)
	{
		Frame();
		LevelLoadingScreen.singleton.LoadStage(strStage, true, true, true, true);
		Run(4f);
		Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
		// Pressed for one frame and then released, so the pad gives one press and one release.
		pad.SetButton(RewiredConsts.Action.Select, true);
		Frame();
		pad.SetButton(RewiredConsts.Action.Select, false);
		Frame();
		Run(3f);
	}

	// A stage's equip-ship dialog as its prefab holds it: shown at start, Start a real start button, each button with
	// its focus
	public static GameObject EquipShipDialog()
	{
		return Prefab("DialogConsoleEquipShip", go =>
		{
			DialogConsoleEquipShip d = go.AddComponent<DialogConsoleEquipShip>();
			d._DialogInOut = Wire(go.AddComponent<DialogFadeInOut>());
			d._ButtonStart = Wire(Child(go, "BtnStart").AddComponent<ButtonConsoleEquipShipStartGame>());
			go.AddComponent<AudioSource>();
			// Depth 3 reaches one level further than the default, so references inside the
			// dialog's children get filled too.
			Wire(d, null, 3);
		});
	}

	// Fills a script's empty serialized fields as its prefab holds them: a reference gets a child carrying what it asks
	// for (a plain kind for a base type, a renderer for a focus, a clip where one plays; no dialog or singleton of its
	// own), settings assets are made, strings, curves and arrays get Unity's defaults (text arrays one text), serialized
	// classes are filled in turn.
	public static T Wire<T>(T o, GameObject owner = null, int nDepth = 2)
	{
		// A serialized class has no object of its own, so its children hang on the caller's owner.
		owner = o is Component ? (o as Component).gameObject : owner;
		// Stops at engine types, so only the game's own fields are filled.
		for (Type t = o.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				object v = fi.GetValue(o);
				// Only serialized, writable fields that are still empty; Unity's own != counts a
				// destroyed object as empty.
				if ((!fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) || fi.IsInitOnly || (v is UnityEngine.Object ? (UnityEngine.Object)v != null : v != null))
					continue;
				Type ft = fi.FieldType;
				if (ft == typeof(string))
					v = "";
				else if (ft == typeof(AnimationCurve))
					v = AnimationCurve.Linear(0f, 0f, 1f, 1f);
				else if (nDepth > 0 && ft == typeof(TextMesh[]))
					v = new[] { Child(owner, fi.Name).AddComponent<TextMesh>() };
				else if (ft.IsArray)
					v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (nDepth > 0 && ft == typeof(GameObject))
					v = Child(owner, fi.Name);
				else if (nDepth > 0 && typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !typeof(TDialog).IsAssignableFrom(ft)
					&& ft.GetMember("singleton", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).Length == 0)
				{
					GameObject child = Child(owner, fi.Name);
					v = ft == typeof(Transform) ? child.transform : child.AddComponent(ft == typeof(DialogInOut) ? typeof(DialogFadeInOut) :
						ft == typeof(Renderer) ? typeof(MeshRenderer) : ft == typeof(Collider) ? typeof(BoxCollider) : ft);
					if (v is FocusOnButton)
						child.AddComponent<MeshRenderer>();
					if (v is AnimControl || v is Animation)
						(child.GetComponent<Animation>() ?? child.AddComponent<Animation>()).clip = new AnimationClip(fi.Name, 0.5f);
					if (v is MonoBehaviour)
						Wire(v, null, nDepth - 1);
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(ft) || (ft.IsClass && ft.GetCustomAttribute<SerializableAttribute>() != null && ft.GetConstructor(Type.EmptyTypes) != null))
					v = Wire(Activator.CreateInstance(ft), owner, nDepth - 1);
				// A field that matched no rule is left as it was.
				if (v != null)
					fi.SetValue(o, v);
			}
		}
		return o;
	}

	// The game's cards as the cards manager's prefab holds them, CCard1 on, each on a child of the owner
	public static TCard[] Cards(GameObject owner, int nCount)
	{
		TCard[] cards = new TCard[nCount];
		for (int i = 0; i < nCount; i++)
			(cards[i] = Child(owner, "CCard" + (i + 1)).AddComponent<TCard>())._CardID = "CCard" + (i + 1);
		return cards;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// False keeps the child's local position at the parent's origin.
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
