// The scene the Unity editor would hold, built in code with the game's own classes. Each object is
// built inactive, given its components and references, and then activated, so its Awakes run once
// everything on it is in place; objects are activated in the order their Awakes need.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class Scene
    {
        /// <summary>
        /// Number of background objects under BackgroundManager (it cycles through them every
        /// ChangeLevelCount levels).
        /// </summary>
        const int BackgroundCount = 3;

        /// <summary>
        /// The hero's base health, CStatus.BaseHealth on the player object.
        /// </summary>
        const int PlayerBaseHealth = 100;

        /// <summary>
        /// Builds the scene. The Awakes run here; Start and the first Update come with the first
        /// frame.
        /// </summary>
        public static void Build()
        {
            GameObject mainCamera = Inactive("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            mainCamera.SetActive(true);

            GameObject uiCamera = Inactive("UICamera");
            uiCamera.AddComponent<Camera>();
            uiCamera.SetActive(true);

            // The UI root: the "UI" canvas whose UIMgr opens the screens under it.
            GameObject ui = Inactive("UI");
            ui.layer = 5;
            ui.AddComponent<Canvas>();
            // Matched by height; UI_SchoolMain switches to width while it is open and back to 1.
            ui.AddComponent<CanvasScaler>().matchWidthOrHeight = 1;
            ui.AddComponent<UIMgr>();
            EngineHost.Fill(ui);
            ui.SetActive(true);

            new GameObject("DieEffect");
            new GameObject("GameScene");

            GameObject blockEffect = Inactive("BlockEffect");
            blockEffect.AddComponent<BlockEffectHelper>();
            blockEffect.SetActive(true);

            // GameManager's Awake reads the config, the school data and the sound manager.
            Manager<GameConfigMgr>();
            Manager<SchoolManager>();
            Manager<SoundMgr>();

            GameObject player = Inactive("Player");
            player.transform.SetParent(GameObject.Find("GameScene").transform);
            player.AddComponent<Rigidbody>();
            // The hero's own health (an inspector value): the blocking challenge counts only this,
            // since its skills add health in the scene and challenge modes alone.
            player.AddComponent<CStatus>().BaseHealth = PlayerBaseHealth;
            CControler playerCtl = player.AddComponent<CControler>();
            player.AddComponent<CEquipment>();
            player.AddComponent<CAcupoint>();
            player.AddComponent<CBuffer>();
            player.SetActive(true);

            // The enemy template stays inactive; BattleManager instantiates and activates copies.
            GameObject enemyTemp = Inactive("EnemyTemp");
            enemyTemp.AddComponent<Rigidbody>();
            enemyTemp.AddComponent<CStatus>();
            enemyTemp.AddComponent<CControler>();
            enemyTemp.AddComponent<CBuffer>();

            GameObject battle = Inactive("BattleManager");
            BattleManager battleManager = battle.AddComponent<BattleManager>();
            battleManager.playerCtl = playerCtl;
            battleManager.enemyTemp = enemyTemp;
            battle.SetActive(true);

            GameObject backgrounds = Inactive("BackgroundManager");
            BackgroundManager backgroundManager = backgrounds.AddComponent<BackgroundManager>();
            backgroundManager.Backgrounds = new Transform[BackgroundCount];
            for (int i = 0; i < BackgroundCount; i++)
            {
                GameObject background = new GameObject("Background" + i);
                background.transform.SetParent(backgrounds.transform);
                background.AddComponent<BackGround>();
                EngineHost.Fill(background);
                backgroundManager.Backgrounds[i] = background.transform;
            }
            backgrounds.SetActive(true);

            GameObject game = Inactive("GameManager");
            game.AddComponent<GameManager>();
            EngineHost.Fill(game);
            game.SetActive(true);

            // These read the save that GameManager's Awake loaded.
            Manager<GuideManager>();
            Manager<DailyMissionManager>();
        }

        static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static void Manager<T>() where T : MonoBehaviour
        {
            GameObject go = Inactive(typeof(T).Name);
            go.AddComponent<T>();
            go.SetActive(true);
        }
    }
}
