// Not a Unity class: the engine stand-in's own small API for the host (world reset, the player loop, the scene
// hook, registered resources) and the scheduling that Unity's player loop does: Awake, OnEnable, Start,
// FixedUpdate, Update, invokes, coroutines, LateUpdate, end of frame, deferred Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_strMethod;
			public float m_fTime;
			public float m_fRepeat;
			public bool m_bCancelled;
		}

		class PendingDestroy
		{
			public Object m_Object;
			public float m_fTime;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_nAssetScope;
		static int s_nCloning;
		static float s_fFixedAccumulator;
		static string s_strPendingScene;
		static AsyncOperation s_PendingAsync;
		static bool s_bQuitRequested;

		// Builds the named scene's root objects; returns false for a scene the build doesn't have.
		public static Func<string, bool> SceneBuilder;

		// Errors and exceptions logged since the last Reset.
		public static int ErrorCount;

		// True while a frame runs; input set outside a frame shows in the next one.
		internal static bool InFrame { get; private set; }

		public static bool QuitRequested
		{
			get { return s_bQuitRequested; }
		}

		// Ends every object, forgets registered resources, starts a new world with a clean clock, no key or mouse button
		// held and the screen at the display's size, and keeps PlayerPrefs and saves in dataFolder.
		public static void Reset(string dataFolder)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_bDestroyed && go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			Resources.s_Registered.Clear();
			Input.Reset();
			s_strPendingScene = null;
			s_PendingAsync = null;
			s_bQuitRequested = false;
			s_fFixedAccumulator = 0f;
			ErrorCount = 0;
			Time.ResetClock();
			Screen.SetResolution(Screen.kDisplayWidth, Screen.kDisplayHeight, true);
			RenderingGlobals.Reset();
			Camera.s_nViewsFrame = -1;
			AudioListener.volume = 1f;
			Directory.CreateDirectory(dataFolder);
			Application.s_strPersistentDataPath = Path.GetFullPath(dataFolder);
			PlayerPrefs.Load();
			SceneManager.s_ActiveScene = new Scene("");
		}

		// Objects made inside this scope are assets (prefabs): outside the scene, they get no messages.
		public static IDisposable AssetScope()
		{
			s_nAssetScope++;
			return new ScopeEnd();
		}

		class ScopeEnd : IDisposable
		{
			bool m_bDone;

			public void Dispose()
			{
				if (!m_bDone)
				{
					m_bDone = true;
					s_nAssetScope--;
				}
			}
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources.s_Registered[path] = asset;
		}

		// Runs the player loop for the given game seconds; returns the frames run.
		public static int Run(float seconds, float deltaTime)
		{
			int nFrames = 0;
			for (float t = 0f; t < seconds - deltaTime * 0.5f && !s_bQuitRequested; t += deltaTime)
			{
				Step(deltaTime);
				nFrames++;
			}
			return nFrames;
		}

		// One frame of the player loop.
		public static void Step(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			InFrame = true;
			RunStarts();
			float fFixed = Time.fixedDeltaTime;
			s_fFixedAccumulator += Mathf.Min(Time.deltaTime, Time.maximumDeltaTime);
			while (fFixed > 0f && s_fFixedAccumulator >= fFixed)
			{
				s_fFixedAccumulator -= fFixed;
				Time.BeginFixedStep();
				SendToAll("FixedUpdate", true);
				StepPhysics();
				ResumeCoroutines(WaitKind.FixedUpdate);
				Time.EndFixedStep();
			}
			RunStarts();
			SendToAll("Update", true);
			RunInvokes();
			ResumeCoroutines(WaitKind.Normal);
			StepAsyncLoad();
			SendToAll("LateUpdate", true);
			SendVisibility();
			ResumeCoroutines(WaitKind.EndOfFrame);
			// Deferred destroys run after the visibility messages and the end-of-frame coroutines,
			// so an object passed to Destroy during Update is still seen by both; Unity's
			// documentation puts that destruction before rendering.
			RunDestroys();
			if (s_strPendingScene != null)
			{
				string strScene = s_strPendingScene;
				s_strPendingScene = null;
				DoLoadScene(strScene);
			}
			if (s_bQuitRequested)
			{
				SendToAll("OnApplicationQuit", false);
			}
			InFrame = false;
		}

		// As the frame is drawn: OnBecameVisible and OnBecameInvisible to the scripts of a renderer whose visibility changed.
		static void SendVisibility()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component co in go.m_Components.ToArray())
				{
					Renderer renderer = co as Renderer;
					if (renderer == null || renderer.m_bDestroyed)
					{
						continue;
					}
					bool bVisible = renderer.isVisible;
					if (bVisible == renderer.m_bWasVisible)
					{
						continue;
					}
					renderer.m_bWasVisible = bVisible;
					foreach (Component target in go.m_Components.ToArray())
					{
						MonoBehaviour mb = target as MonoBehaviour;
						if (mb != null && mb.m_bAwoken && !mb.m_bDestroyed)
						{
							Send(mb, bVisible ? "OnBecameVisible" : "OnBecameInvisible", null);
						}
					}
				}
			}
		}

		// Trigger overlaps, when the physics stand-in is built in.
		static partial void StepPhysics();

		internal static void RequestQuit()
		{
			s_bQuitRequested = true;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return s_Objects.Where(go => !go.m_bDestroyed).ToArray();
		}

		internal static void Register(GameObject go)
		{
			go.m_bAsset = s_nAssetScope > 0;
			go.m_strScene = SceneManager.s_ActiveScene.name;
			if (!go.m_bAsset)
			{
				s_Objects.Add(go);
			}
		}

		internal static void ComponentAdded(Component co)
		{
			GameObject go = co.m_GameObject;
			MonoBehaviour mb = co as MonoBehaviour;
			if (go.m_bAsset)
			{
				return;
			}
			if (mb != null)
			{
				s_Behaviours.Add(mb);
			}
			if (s_nCloning == 0 && go.m_bActiveInHierarchy)
			{
				AwakeAndEnable(co);
			}
		}

		static void AwakeAndEnable(Component co)
		{
			MonoBehaviour mb = co as MonoBehaviour;
			if (mb == null)
			{
				if (!co.m_bEngineAwoken)
				{
					co.m_bEngineAwoken = true;
					co.EngineAwake();
				}
				return;
			}
			if (!mb.m_bAwoken)
			{
				mb.m_bAwoken = true;
				Send(mb, "Awake", null);
			}
			if (mb.m_bEnabled && !mb.m_bDestroyed && mb.m_GameObject.m_bActiveInHierarchy)
			{
				Send(mb, "OnEnable", null);
			}
		}

		// Brings activeInHierarchy up to date after SetActive or a new parent, with Awake, OnEnable and OnDisable: first the
		// whole hierarchy's state (a parent's Awake sees its children active), then the messages, parents first.
		internal static void RefreshActive(GameObject go)
		{
			List<GameObject> changed = new List<GameObject>();
			UpdateActiveState(go, changed);
			if (s_nCloning > 0)
			{
				return;
			}
			List<bool> states = changed.Select(g => g.m_bActiveInHierarchy).ToList();
			for (int i = 0; i < changed.Count; i++)
			{
				GameObject g = changed[i];
				if (g.m_bAsset || g.m_bDestroyed || g.m_bActiveInHierarchy != states[i])
				{
					continue;
				}
				foreach (Component co in g.m_Components.ToArray())
				{
					if (co.m_bDestroyed || g.m_bActiveInHierarchy != states[i])
					{
						continue;
					}
					if (states[i])
					{
						AwakeAndEnable(co);
					}
					else
					{
						Disable(co);
					}
				}
			}
		}

		static void UpdateActiveState(GameObject go, List<GameObject> changed)
		{
			Transform parent = go.transform.m_Parent;
			bool bActive = go.m_bActiveSelf && (parent == null || parent.gameObject.m_bActiveInHierarchy);
			if (bActive == go.m_bActiveInHierarchy)
			{
				return;
			}
			go.m_bActiveInHierarchy = bActive;
			changed.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				UpdateActiveState(child.gameObject, changed);
			}
		}

		static void Disable(Component co)
		{
			MonoBehaviour mb = co as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			StopCoroutines(mb, c => true);
			if (mb.m_bAwoken && mb.m_bEnabled)
			{
				Send(mb, "OnDisable", null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_GameObject == null || mb.m_GameObject.m_bAsset || !mb.m_GameObject.m_bActiveInHierarchy || !mb.m_bAwoken)
			{
				return;
			}
			Send(mb, mb.m_bEnabled ? "OnEnable" : "OnDisable", null);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_bStarted && mb.m_bAwoken && !mb.m_bDestroyed && mb.isActiveAndEnabled)
				{
					mb.m_bStarted = true;
					Send(mb, "Start", null);
				}
			}
		}

		static void SendToAll(string message, bool onlyStartedAndEnabled)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_bDestroyed || !mb.m_bAwoken)
				{
					continue;
				}
				if (onlyStartedAndEnabled && (!mb.m_bStarted || !mb.isActiveAndEnabled))
				{
					continue;
				}
				Send(mb, message, null);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string strKey = type.FullName + "::" + name;
			MethodInfo mi;
			if (s_Methods.TryGetValue(strKey, out mi))
			{
				return mi;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
			{
				mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
			}
			s_Methods[strKey] = mi;
			return mi;
		}

		// Calls a message on a script, as Unity does: private ones too, an IEnumerator result runs as a coroutine.
		internal static bool Send(MonoBehaviour mb, string message, object arg)
		{
			MethodInfo mi = FindMethod(mb.GetType(), message);
			if (mi == null)
			{
				return false;
			}
			IEnumerator routine = Call(mb, mi, arg) as IEnumerator;
			if (routine != null && !mb.m_bDestroyed)
			{
				StartCoroutine(mb, routine, null);
			}
			return true;
		}

		static object Call(MonoBehaviour mb, MethodInfo mi, object arg)
		{
			try
			{
				return mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string methodName)
		{
			MethodInfo mi = FindMethod(mb.GetType(), methodName);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(mb, mi, null) as IEnumerator;
		}

		// ---- coroutines ----

		internal enum WaitKind
		{
			Normal,
			FixedUpdate,
			EndOfFrame
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!mb.m_GameObject.m_bActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(mb, routine, methodName);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner == mb && match(co))
				{
					co.m_bDone = true;
					s_Coroutines.Remove(co);
				}
			}
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_bDone)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool bMoved;
				try
				{
					bMoved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					bMoved = false;
					co.m_Stack.Clear();
				}
				if (co.m_bDone)
				{
					return;
				}
				if (!bMoved)
				{
					if (co.m_Stack.Count > 0)
					{
						co.m_Stack.Pop();
					}
					if (co.m_Stack.Count == 0)
					{
						co.m_bDone = true;
						s_Coroutines.Remove(co);
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)yielded);
					continue;
				}
				co.m_Wait = yielded;
				co.m_nWaitFrame = Time.frameCount;
				WaitForSeconds wfs = yielded as WaitForSeconds;
				WaitForSecondsRealtime wfsr = yielded as WaitForSecondsRealtime;
				co.m_fWaitUntil = wfs != null ? Time.time + wfs.m_fSeconds : wfsr != null ? Time.realtimeSinceStartup + wfsr.m_fSeconds : 0f;
				return;
			}
		}

		static WaitKind KindOf(object wait)
		{
			if (wait is WaitForEndOfFrame)
			{
				return WaitKind.EndOfFrame;
			}
			return wait is WaitForFixedUpdate ? WaitKind.FixedUpdate : WaitKind.Normal;
		}

		static bool IsReady(Coroutine co, WaitKind kind)
		{
			object wait = co.m_Wait;
			if (KindOf(wait) != kind)
			{
				return false;
			}
			if (kind == WaitKind.EndOfFrame || kind == WaitKind.FixedUpdate)
			{
				return true;
			}
			if (Time.frameCount <= co.m_nWaitFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= co.m_fWaitUntil;
			}
			if (wait is WaitForSecondsRealtime)
			{
				return Time.realtimeSinceStartup >= co.m_fWaitUntil;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_bDone;
			}
			if (wait is CustomYieldInstruction)
			{
				return !((CustomYieldInstruction)wait).keepWaiting;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			return true;
		}

		static void ResumeCoroutines(WaitKind kind)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_bDone)
				{
					continue;
				}
				if (co.m_Owner.m_bDestroyed)
				{
					co.m_bDone = true;
					s_Coroutines.Remove(co);
					continue;
				}
				if (IsReady(co, kind))
				{
					Advance(co);
				}
			}
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new InvokeEntry { m_Owner = mb, m_strMethod = methodName, m_fTime = Time.time + time, m_fRepeat = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.m_Owner == mb && (methodName == null || e.m_strMethod == methodName))
				{
					e.m_bCancelled = true;
					s_Invokes.Remove(e);
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour mb)
		{
			return s_Invokes.Any(e => e.m_Owner == mb);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.m_bCancelled)
				{
					continue;
				}
				if (e.m_Owner.m_bDestroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (Time.time < e.m_fTime)
				{
					continue;
				}
				if (e.m_fRepeat > 0f)
				{
					e.m_fTime += e.m_fRepeat;
				}
				else
				{
					s_Invokes.Remove(e);
				}
				if (!Send(e.m_Owner, e.m_strMethod, null))
				{
					Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_strMethod + " couldn't be called.");
				}
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new PendingDestroy { m_Object = obj, m_fTime = Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy d in s_Destroys.ToArray())
			{
				if (Time.time >= d.m_fTime)
				{
					s_Destroys.Remove(d);
					if (!d.m_Object.m_bDestroyed)
					{
						DestroyNow(d.m_Object);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component co = obj as Component;
			if (go != null)
			{
				if (go.transform.m_Parent != null)
				{
					go.transform.m_Parent.m_Children.Remove(go.transform);
				}
				EndGameObject(go);
			}
			else if (co is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + co.name + "'.");
			}
			else if (co != null)
			{
				// A component named by another component's RequireComponent is removed here all
				// the same; Unity refuses to destroy it while the component that depends on it is
				// still on the object.
				EndComponent(co);
				co.m_GameObject.m_Components.Remove(co);
			}
			else
			{
				obj.m_bDestroyed = true;
			}
		}

		static void EndGameObject(GameObject go)
		{
			foreach (Component co in go.m_Components.ToArray())
			{
				if (!co.m_bDestroyed)
				{
					EndComponent(co);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				EndGameObject(child.gameObject);
			}
			go.m_bDestroyed = true;
			go.transform.m_bDestroyed = true;
			s_Objects.Remove(go);
		}

		static void EndComponent(Component co)
		{
			MonoBehaviour mb = co as MonoBehaviour;
			if (mb != null && !co.m_GameObject.m_bAsset)
			{
				if (mb.m_bAwoken && mb.m_bEnabled && mb.m_GameObject.m_bActiveInHierarchy)
				{
					Send(mb, "OnDisable", null);
				}
				if (mb.m_bAwoken)
				{
					Send(mb, "OnDestroy", null);
				}
				StopCoroutines(mb, c => true);
				CancelInvokes(mb, null);
				s_Behaviours.Remove(mb);
			}
			if (!(co is Transform))
			{
				co.m_bDestroyed = true;
			}
		}

		// ---- scenes ----

		internal static void RequestScene(string name)
		{
			s_strPendingScene = name;
		}

		internal static AsyncOperation RequestSceneAsync(string name)
		{
			// Only one asynchronous load is held here, and a new request takes its place; Unity
			// keeps several such loads queued.
			s_PendingAsync = new AsyncOperation(name);
			return s_PendingAsync;
		}

		static void StepAsyncLoad()
		{
			AsyncOperation op = s_PendingAsync;
			if (op == null)
			{
				return;
			}
			// Progress here rises by a fixed 0.3 a frame, capped at 0.9, so with activation
			// allowed the scene loads on the third StepAsyncLoad that sees the request (0.3, 0.6,
			// 0.9); in Unity, progress follows the real loading work.
			op.m_fProgress = Mathf.Min(op.m_fProgress + 0.3f, 0.9f);
			if (op.m_fProgress >= 0.9f && op.allowSceneActivation)
			{
				s_PendingAsync = null;
				s_strPendingScene = null;
				DoLoadScene(op.m_strScene);
				op.m_fProgress = 1f;
				op.m_bDone = true;
			}
		}

		static void DoLoadScene(string name)
		{
			// Roots are ended before SceneBuilder is asked, so a name the builder doesn't know
			// still clears the old scene and becomes the active scene's name; Unity logs the same
			// error but leaves the current scene loaded.
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_bDestroyed && go.transform.m_Parent == null && !go.m_bDontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			SceneManager.s_ActiveScene = new Scene(name);
			Time.LevelLoaded();
			if (SceneBuilder == null || !SceneBuilder(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			SceneManager.RaiseSceneLoaded(SceneManager.s_ActiveScene, LoadSceneMode.Single);
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject goOriginal = original as GameObject;
			if (goOriginal == null && original is Component)
			{
				goOriginal = ((Component)original).gameObject;
			}
			if (goOriginal == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(new ReferenceComparer());
			GameObject goClone;
			s_nCloning++;
			try
			{
				goClone = CloneHierarchy(goOriginal, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
				{
					if (pair.Key is Component)
					{
						InstanceCopier.CopyFields((Component)pair.Key, (Component)pair.Value, map);
					}
				}
				goClone.name = goOriginal.name + "(Clone)";
				if (parent != null)
				{
					goClone.transform.m_Parent = parent;
					parent.m_Children.Add(goClone.transform);
					goClone.m_strScene = parent.gameObject.m_strScene;
				}
				if (setPose)
				{
					goClone.transform.position = position;
					goClone.transform.rotation = rotation;
				}
			}
			finally
			{
				s_nCloning--;
			}
			RefreshActive(goClone);
			foreach (object o in map.Values)
			{
				Component co = o as Component;
				if (co != null && !(co is MonoBehaviour) && !co.m_bEngineAwoken && co.m_GameObject.m_bActiveInHierarchy && !co.m_GameObject.m_bAsset)
				{
					co.m_bEngineAwoken = true;
					co.EngineAwake();
				}
			}
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : goClone;
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_bActiveInHierarchy = false;
			clone.m_bActiveSelf = source.m_bActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component co in source.m_Components)
			{
				if (co is Transform || co.m_bDestroyed)
				{
					continue;
				}
				Component coClone = clone.AddComponentInternal(co.GetType());
				ComponentAdded(coClone);
				map[co] = coClone;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.m_Parent = clone.transform;
				clone.transform.m_Children.Add(childClone.transform);
			}
			return clone;
		}

		class ReferenceComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
