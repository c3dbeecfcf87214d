// Tests of the stand-in engine (stubs/UnityEngine) rules the jobs rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EngineTestTypes
{
    public class E1Probe : MonoBehaviour
    {
        public static List<string> calls = new List<string>();

        void Awake() { calls.Add("Awake " + name); }
        private void OnEnable() { calls.Add("OnEnable " + name); }
        void Start() { calls.Add("Start " + name); }
        void Update() { calls.Add("Update " + name); }
        void LateUpdate() { calls.Add("LateUpdate " + name); }
        void OnDisable() { calls.Add("OnDisable " + name); }
        void OnDestroy() { calls.Add("OnDestroy " + name); }
    }

    public class E1Waiter : MonoBehaviour
    {
        public float scaledDoneAt = -1, realDoneAt = -1, nestedDoneAt = -1;
        public int ticks;

        public IEnumerator Scaled() { yield return new WaitForSeconds(1f); scaledDoneAt = Time.realtimeSinceStartup; }

        public IEnumerator Real() { yield return new WaitForSecondsRealtime(1f); realDoneAt = Time.realtimeSinceStartup; }

        public IEnumerator Outer() { yield return Inner(); nestedDoneAt = Time.realtimeSinceStartup; }

        IEnumerator Inner() { yield return new WaitForSeconds(0.5f); yield return null; }

        IEnumerator Tick() { while (true) { ticks++; yield return null; } }

        void Poke() { ticks += 100; }
    }

    [Serializable]
    public class E1Entry
    {
        public string id;
        public int level;
        public E1Kind kind;
    }

    public enum E1Kind { None, Boss, Minion }

    public class E1Holder : MonoBehaviour
    {
        public Transform inner;
        public GameObject outside;
        public E1Entry entry = new E1Entry();
        public List<E1Entry> entries = new List<E1Entry>();
        private Dictionary<string, int> runtimeOnly = new Dictionary<string, int>();
        public Dictionary<string, int> RuntimeOnly { get { return runtimeOnly; } }
    }

    public class E1Config : ScriptableObject
    {
        public int count;
        public float speed;
        public E1Kind kind;
        public Vector3 offset;
        public Color tint;
        public E1Entry[] entries;
        public List<int> values;
        public Sprite icon;
        public E1Config next;
        [SerializeField] private string secret = null;
        public string Secret { get { return secret; } }
    }

    public class E1BossConfig : E1Config
    {
        public int bossHealth;
    }

    public class E1Panel : MonoBehaviour
    {
        public Button btnOk;
        public Text title;
        public Image[] slots;
        public int clicked;

        public void OnOk() { clicked++; }
    }
}

namespace EngineTests
{
    using EngineTestTypes;
    using Object = UnityEngine.Object;

    public class EngineTests : IDisposable
    {
        readonly List<string> log = new List<string>();

        public EngineTests()
        {
            EngineHost.Reset();
            EngineHost.Log = log.Add;
            E1Probe.calls.Clear();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.Log = Console.Out.WriteLine;
        }

        [Fact]
        public void LifecycleRunsInUnityOrderAndDestroyedObjectsEqualNull()
        {
            GameObject go = new GameObject("P");
            go.SetActive(false);
            E1Probe probe = go.AddComponent<E1Probe>();
            Assert.Empty(E1Probe.calls); // Awake waits for the first activation
            go.SetActive(true);
            EngineHost.Frame();
            go.SetActive(false);
            Assert.Equal(new[] { "Awake P", "OnEnable P", "Start P", "Update P", "LateUpdate P", "OnDisable P" }, E1Probe.calls);

            go.SetActive(true);
            E1Probe.calls.Clear();
            Object.Destroy(go);
            Assert.True(go != null); // destroyed at the end of the frame
            EngineHost.Frame();
            Assert.Equal(new[] { "Update P", "LateUpdate P", "OnDisable P", "OnDestroy P" }, E1Probe.calls);
            Assert.True(go == null);
            Assert.True(probe == null);
            Assert.DoesNotContain(go, EngineHost.Roots);
        }

        [Fact]
        public void CoroutinesWaitScaledAndRealtimeAndStopByName()
        {
            E1Waiter w = new GameObject("W").AddComponent<E1Waiter>();
            Time.timeScale = 0.5f;
            w.StartCoroutine(w.Scaled());
            w.StartCoroutine(w.Real());
            w.StartCoroutine(w.Outer());
            EngineHost.Run(3f);
            Assert.InRange(w.realDoneAt, 0.99f, 1.05f);   // realtime ignores timeScale
            Assert.InRange(w.scaledDoneAt, 1.99f, 2.05f); // 1 s of scaled time at half speed
            Assert.InRange(w.nestedDoneAt, 1.0f, 1.05f);  // nested IEnumerator, then one more frame

            Time.timeScale = 1f;
            w.StartCoroutine("Tick");
            EngineHost.Run(0.5f);
            w.StopCoroutine("Tick");
            int ticks = w.ticks;
            Assert.InRange(ticks, 30, 31);
            EngineHost.Run(0.5f);
            Assert.Equal(ticks, w.ticks);

            w.StartCoroutine("Tick");
            w.gameObject.SetActive(false); // deactivation stops coroutines
            w.gameObject.SetActive(true);
            ticks = w.ticks;
            EngineHost.Run(0.5f);
            Assert.Equal(ticks, w.ticks);

            w.Invoke("Poke", 1f);
            EngineHost.Run(0.9f);
            Assert.True(w.IsInvoking("Poke"));
            EngineHost.Run(0.2f);
            Assert.Equal(ticks + 100, w.ticks);
        }

        [Fact]
        public void FindByNameAndPath()
        {
            GameObject a = new GameObject("A");
            GameObject b = new GameObject("B");
            GameObject c = new GameObject("C");
            b.transform.SetParent(a.transform);
            c.transform.SetParent(b.transform);
            Assert.Same(c.transform, a.transform.Find("B/C"));
            Assert.Same(c, GameObject.Find("A/B/C"));
            Assert.Same(c, GameObject.Find("C"));
            Assert.Same(b.transform, a.transform.GetChild(0));
            Assert.Equal(1, a.transform.childCount);
            b.SetActive(false);
            Assert.Null(GameObject.Find("C"));               // GameObject.Find sees active objects only
            Assert.Same(c, EngineHost.FindPath("A/B/C"));   // the host sees inactive ones too
            Assert.Same(c.transform, a.transform.Find("B/C")); // Transform.Find too
            a.transform.position = new Vector3(10, 0, 0);
            c.transform.localPosition = new Vector3(1, 2, 0);
            Assert.Equal(11f, c.transform.position.x);
        }

        [Fact]
        public void InstantiateRemapsReferencesInsideTheCopy()
        {
            GameObject outside = new GameObject("Outside");
            GameObject prefab = new GameObject("Item");
            GameObject inner = new GameObject("Inner");
            inner.transform.SetParent(prefab.transform);
            E1Holder holder = prefab.AddComponent<E1Holder>();
            holder.inner = inner.transform;
            holder.outside = outside;
            holder.entry.id = "x";
            holder.entries.Add(new E1Entry { level = 3 });
            holder.RuntimeOnly["k"] = 1;
            GameObject parent = new GameObject("Parent");

            E1Holder copy = Object.Instantiate(holder, parent.transform);

            Assert.Equal("Item(Clone)", copy.name);
            Assert.Same(parent.transform, copy.transform.parent);
            Assert.Same(copy.transform.Find("Inner"), copy.inner);   // inside: points at the copy
            Assert.NotSame(inner.transform, copy.inner);
            Assert.Same(outside, copy.outside);                      // outside: unchanged
            Assert.NotSame(holder.entry, copy.entry);                // [Serializable] values are deep-copied
            Assert.Equal("x", copy.entry.id);
            Assert.Equal(3, copy.entries[0].level);
            Assert.NotSame(holder.entries, copy.entries);
            Assert.Empty(copy.RuntimeOnly);                          // private non-serialized state is not copied
        }

        [Fact]
        public void ResourcesLoadJsonAssetsCsvTablesAndPrefabs()
        {
            string root = Path.Combine(Path.GetTempPath(), "e1res_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Config", "Cfg"));
            Directory.CreateDirectory(Path.Combine(root, "Tables"));
            Directory.CreateDirectory(Path.Combine(root, "Prefabs"));
            try
            {
                File.WriteAllText(Path.Combine(root, "Config", "Cfg", "A.json"),
                    "{ \"$type\": \"E1Config\", \"count\": 3, \"speed\": 1.5, \"kind\": \"Boss\", \"offset\": {\"x\": 1, \"y\": 2, \"z\": 3},"
                    + " \"tint\": {\"r\": 1, \"g\": 0.5, \"b\": 0, \"a\": 1}, \"entries\": [{\"id\": \"e1\", \"level\": 2, \"kind\": 2}],"
                    + " \"values\": [1, 2], \"icon\": \"UI/icon_a\", \"next\": \"Config/Cfg/B\", \"secret\": \"s\" }");
                File.WriteAllText(Path.Combine(root, "Config", "Cfg", "B.json"), "{ \"$type\": \"E1BossConfig\", \"bossHealth\": 99 }");
                File.WriteAllText(Path.Combine(root, "Tables", "Levels.csv"), "id,hp\n1,10\n");
                File.WriteAllText(Path.Combine(root, "Prefabs", "E1Panel.view.json"),
                    "{ \"fields\": { \"E1Panel\": { \"title\": \"@Title\", \"slots\": {\"length\": 2} } },"
                    + " \"children\": [ { \"name\": \"Title\", \"components\": [\"Text\"], \"tag\": \"TrashCan\" } ],"
                    + " \"listeners\": [ { \"component\": \"E1Panel\", \"field\": \"btnOk\", \"method\": \"OnOk\" } ] }");
                EngineHost.ResourcesRoot = root;

                E1Config a = Resources.Load<E1Config>("Config/Cfg/A");
                Assert.Equal(3, a.count);
                Assert.Equal(1.5f, a.speed);
                Assert.Equal(E1Kind.Boss, a.kind);
                Assert.Equal(new Vector3(1, 2, 3), a.offset);
                Assert.Equal(0.5f, a.tint.g);
                Assert.Equal(E1Kind.Minion, a.entries[0].kind);
                Assert.Equal(new List<int> { 1, 2 }, a.values);
                Assert.Equal("icon_a", a.icon.name);
                Assert.Equal(99, Assert.IsType<E1BossConfig>(a.next).bossHealth);
                Assert.Equal("s", a.Secret);
                Assert.Same(a, Resources.Load<E1Config>("Config/Cfg/A"));
                Assert.Null(Resources.Load<E1Config>("Config/Cfg/Missing"));
                Assert.Equal(new[] { "A", "B" }, Array.ConvertAll(Resources.LoadAll<E1Config>("Config/Cfg"), c => c.name));
                Assert.Single(Resources.LoadAll<E1BossConfig>("Config/Cfg"));

                Assert.Equal("id,hp\n1,10\n", Resources.Load<TextAsset>("Tables/Levels").text);

                GameObject view = Resources.Load<GameObject>("Prefabs/E1Panel");
                Assert.False(view.activeInHierarchy); // a prefab: not in the scene
                E1Panel panel = Object.Instantiate(view).GetComponent<E1Panel>();
                Assert.Equal("TrashCan", panel.title.tag);
                Assert.Equal(2, panel.slots.Length);
                Assert.NotNull(panel.btnOk.GetComponentInChildren<Text>()); // filled like Unity's default button
                EngineHost.Click(panel.btnOk.gameObject);
                Assert.Equal(1, panel.clicked);

                GameObject blank = Resources.Load<GameObject>("Prefabs/Nothing/E1Panel");
                Assert.NotNull(blank.GetComponent<E1Panel>().btnOk);
                Assert.Equal("btnOk", blank.GetComponent<E1Panel>().btnOk.name);
            }
            finally
            {
                EngineHost.ResourcesRoot = null;
                Directory.Delete(root, true);
            }
        }
    }
}
