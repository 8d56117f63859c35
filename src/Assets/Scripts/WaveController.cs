/*
 * Spawns mouse attackers in wave groups, either from a level's stored wave list or, in survival,
 * by generating two random rows per wave. On each physics step it looks for the active group whose
 * WaveID equals currentWaveId. Once that group is missing or its y is below 25, the next wave is
 * placed at y 33. Groups and mice are pooled. generatedMousecount grows by one per generated mouse
 * and decides both survival row sizes and which ranks can appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.XMLEntities;

using UnityEngine;

namespace Assets.Scripts
{
    public class WaveController : MonoBehaviour
    {
        public GameObject[] MousePrefabs;
        public GameObject MouseWavePrefab;
        public GameObject Attackers;

        public PointsPool PointsPool;


        private List<GameObject> wavesPool = new List<GameObject>();
        private List<GameObject>[] attackersPool = new List<GameObject>[4];

        private List<Wave> levelWaves;
        private long generatedMousecount;

        private int currentWaveId = 0;

        /// <summary>
        /// Column slots 1 to 8. Each generated row draws from a fresh copy, so no two mice in a row
        /// share a column.
        /// </summary>
        private int[] columnNumbers = new[] { 1, 2, 3, 4, 5, 6, 7, 8 };

        string waveNameFormat = "WaveGroup{0}";
        /// <summary>
        /// Fraction of the eight columns a survival row may fill; it scales the upper bound of the
        /// random mouse count.
        /// </summary>
        float range = 0.3f;

        /// <summary>
        /// Vertical spacing for waves placed without a saved position; e.g. wave 2 sits at y 25 + 9
        /// * 2 = 43.
        /// </summary>
        readonly float _waveDistance = 9f;
        readonly float _rowDistance = 3f;

        public int GetLevelWavesCount
        {
            get
            {
                return levelWaves == null ? 0 : levelWaves.Count;
            }
        }

        public List<Wave> GetLevelWaves
        {
            get { return levelWaves; }
        }

        public long GenerateMouseCount
        {
            get { return generatedMousecount; }
            set { generatedMousecount = value; }
        }

        public int CurrentWave
        {
            get { return currentWaveId; }
            set { currentWaveId = value; }
        }

        void Awake()
        {
            // Pre-creates three inactive wave groups under Attackers; CreateMouseWave adds more
            // when all of them are active.
            for (int i = 0; i < 3; i++)
            {
                GameObject newWave = Instantiate(MouseWavePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                newWave.SetActive(false);
                newWave.transform.parent = Attackers.transform;

                wavesPool.Add(newWave);
            }

            for (int i = 0; i < MousePrefabs.Length; i++)
            {
                attackersPool[i] = new List<GameObject>();
            }
        }

        void FixedUpdate()
        {
            if (!GameManager.IsGameStopped)
            {
                if (GameManager.IsSurvival)
                { InitializeNextSurvivalWave(); }
                else
                { this.InitializeNextLevelWave(); }
            }
        }

        /// <summary>
        /// Destroys every pooled mouse and wave group; any exception thrown during this cleanup is
        /// caught and ignored.
        /// </summary>
        void OnDestroy()
        {
            try
            {
                for (int i = 0; i < attackersPool.Length; i++)
                {
                    for (int j = 0; j < attackersPool[i].Count; j++)
                    {
                        Destroy(attackersPool[i][j]);
                    }

                    attackersPool[i].Clear();
                }

                for (int i = 0; i < wavesPool.Count; i++)
                {
                    Destroy(wavesPool[i]);
                }
                wavesPool.Clear();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Generates count random waves with IDs that follow currentWaveId, e.g. currentWaveId 2
        /// and count 3 give waves 3, 4 and 5. IniticalizeWaves then resets currentWaveId to the
        /// highest wave it places.
        /// </summary>
        public void CreateWavesByCount(int count)
        {
            List<Wave> newLevelWaves = new List<Wave>();
            for (int i = 1; i <= count; i++)
            {
                currentWaveId++;
                newLevelWaves.Add(GenerateWave(currentWaveId));
            }
            IniticalizeWaves(newLevelWaves);
        }

        /// <summary>
        /// Waves are sorted by ID. A wave with a zero position gets y = 25 + 9 * ID, so ID 3 lands
        /// at 52 while ID 4 would be at 61. The first wave above y 55 stops placement, and it and
        /// all later waves become levelWaves. If nothing is placed, currentWaveId becomes 0.
        /// </summary>
        public void IniticalizeWaves(List<Wave> waves)
        {
            int highestPlacedId = 0;
            int placedCount = 0;

            waves = waves.OrderBy(a => a.ID).ToList();

            foreach (Wave wave in waves)
            {
                Vector3 currentPosition = wave.CurrentPosition;
                // A zero vector counts as no saved position, so a wave saved exactly at the origin
                // is also repositioned.
                if (currentPosition == default(Vector3))
                {
                    currentPosition = new Vector3(0f, 25f + (this._waveDistance * wave.ID), 0f);
                }
                if (currentPosition.y > 55f)
                {
                    break;
                }
                
                GameObject thisWave = CreateMouseWave(wave.ID, currentPosition);             
                
                WaveGroupManager wgm = thisWave.GetComponent<WaveGroupManager>();
                wgm.WaveID = wave.ID;

                foreach (MouseFigure mice in wave.Mice)
                {
                    CreateMouse(mice, wgm);
                }

                wgm.HasBonus = wave.HasBonus;               
                wgm.InitBonus();

                if (highestPlacedId < wave.ID)
                {
                    highestPlacedId = wave.ID;
                }

                placedCount++;
            }
            this.currentWaveId = highestPlacedId;
            // Only the unplaced tail of the sorted list remains pending.
            this.levelWaves = waves.GetRange(placedCount, waves.Count - placedCount);
        }

        /// <summary>
        /// When no group matches currentWaveId or that group's y is below 25, the front pending
        /// wave is placed at y 33 and removed from the list.
        /// </summary>
        public void InitializeNextLevelWave()
        {
            if (levelWaves != null && levelWaves.Count() > 0)
            {
                WaveGroupManager currentWave = null;
                for (int i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
                {
                    WaveGroupManager wgm = SceneObjectsKeeper.Singleton.Waves[i];
                    if (wgm.WaveID == this.currentWaveId)
                    {
                        currentWave = wgm;
                        break;
                    }
                }

                if (currentWave == null || currentWave.ThisTransform.position.y < 25f)
                {
                    Wave nextWave = levelWaves.FirstOrDefault();

                    currentWaveId = nextWave.ID;
                    CreateWave(nextWave, new Vector3(0f, 33f, 0f));                    
                    levelWaves.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Uses the same next-wave check as the level path, but generates the new wave with the
        /// next ID. The row fraction is then reset from generatedMousecount for the next generated
        /// wave.
        /// </summary>
        private void InitializeNextSurvivalWave()
        {
            WaveGroupManager currentWave = null;
            for (int i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
            {
                WaveGroupManager wgm = SceneObjectsKeeper.Singleton.Waves[i];
                if (wgm.WaveID == this.currentWaveId)
                {
                    currentWave = wgm;
                    break;
                }
            }

            if (currentWave == null || currentWave.ThisTransform.position.y < 25f)
            {
                currentWaveId++;

                Wave survivalWave = GenerateWave(currentWaveId);

                CreateWave(survivalWave, new Vector3(0f, 33f, 0f));
            }

            // Below 300 mice the fraction cycles every 50: remainders 0-9 give 0.3, 10-19 give
            // 0.5, 20-34 give 0.7 and 35-49 give 1. For example, 123 % 50 = 23 gives 0.7. From 300
            // on it stays 1.
            long mod = generatedMousecount % 50;

            if (generatedMousecount < 300)
            {
                if (mod < 10)                
                {
                    range = 0.3f;
                }
                else if (mod < 20)
                {
                    range = 0.5f;
                }
                else if (mod < 35)
                {
                    range = 0.7f;
                }
                else if (mod < 50)
                {
                    range = 1f;
                }
            }
            else
            {
                range = 1.0f;
            }
        }

        /// <summary>
        /// A generated wave always has a row 1 and a row 2, each with at least one mouse, and
        /// HasBonus stays false.
        /// </summary>
        private Wave GenerateWave(int waveId)
        {
            Wave newWave = new Wave(waveId);
            List<MouseFigure> mice = GenerateMouseLineInWave(1);
            mice.AddRange(GenerateMouseLineInWave(2));
            newWave.Mice = mice;

            return newWave;
        }

        private List<MouseFigure> GenerateMouseLineInWave(int row)
        {
            // Random.Range with ints excludes the maximum, so the count is 1 to ceil(8 * range) -
            // 1. That gives 1-2 mice at 0.3, 1-3 at 0.5, 1-5 at 0.7 and 1-7 at 1, never all eight
            // columns.
            int amount = UnityEngine.Random.Range(1, (int)System.Math.Ceiling( 8.0 * range));

            List<MouseFigure> mice = new List<MouseFigure>();
            List<int> freeColumns = columnNumbers.ToList();

            for (int i = 0; i < amount; i++)
            {
                // The count rises before the rank is chosen, so GetNewMouseType sees this mouse
                // already counted.
                generatedMousecount++;

                int randomIndex = UnityEngine.Random.Range(0, freeColumns.Count);
                int column = freeColumns[randomIndex];

                MouseFigure mouseFigure = new MouseFigure(column, row, GetNewMouseType());
                mice.Add(mouseFigure);

                freeColumns.RemoveAt(randomIndex);
            }

            return mice;
        }

        private void CreateWave(Wave newWave, Vector3 position)
        {
            GameObject thisWave = CreateMouseWave(newWave.ID, position);
            WaveGroupManager wgm = thisWave.GetComponent<WaveGroupManager>();
            wgm.WaveID = newWave.ID;

            foreach (MouseFigure mice in newWave.Mice)
            {
                CreateMouse(mice, wgm);
            }

            wgm.HasBonus = newWave.HasBonus;           
            wgm.InitBonus();
        }

        /// <summary>
        /// Reuses the first inactive pooled group, or instantiates one into the pool. Scale and
        /// position are set every time, since a reused group keeps the transform it had when
        /// deactivated.
        /// </summary>
        private GameObject CreateMouseWave(int id, Vector3 position)
        {
            GameObject waveGroup = null;
            for (int i = 0; i < wavesPool.Count; i++)
            {
                if (!wavesPool[i].activeInHierarchy)
                {
                    waveGroup = wavesPool[i];
                    break;
                }
            }

            if (waveGroup == null)
            {
                waveGroup = Instantiate(MouseWavePrefab, position, Quaternion.identity) as GameObject;
                waveGroup.SetActive(false);
                waveGroup.transform.parent = Attackers.transform;
                wavesPool.Add(waveGroup);
            }

            waveGroup.transform.localScale = new Vector3(1, 1, 1);
            waveGroup.transform.position = position;

            waveGroup.SetActive(true);

            return waveGroup;
        }

        /// <summary>
        /// Reuses an inactive mouse from its type's pool or instantiates the type's prefab. It then
        /// parents the mouse to the group, positions it and configures its Attacker before
        /// activating it.
        /// </summary>
        private GameObject CreateMouse(MouseFigure mouseFigure, WaveGroupManager wgm)
        {
            GameObject mouse = null;
            for (int i = 0; i < attackersPool[(int)mouseFigure.Type].Count; i++)
            {
                if (!attackersPool[(int)mouseFigure.Type][i].activeInHierarchy)
                {
                    mouse = attackersPool[(int)mouseFigure.Type][i];
                    break;
                }
            }

            if (mouse == null)
            {
                mouse = Instantiate(MousePrefabs[(int)mouseFigure.Type], Vector3.zero, Quaternion.identity) as GameObject;
                attackersPool[(int)mouseFigure.Type].Add(mouse);

            }

            mouse.transform.localScale = new Vector3(1, 1, 1);

            mouse.transform.SetParent(wgm.transform);
            // Local position is x = 2 * Col and y = 3 * Row - 3; e.g. column 4 in row 2 goes to
            // (8, 3).
            mouse.transform.localPosition = new Vector3(2f * mouseFigure.Col, this._rowDistance * mouseFigure.Row - _rowDistance, 0f);

            Attacker attacker = mouse.GetComponent<Attacker>();
            attacker.SetDefaultValues(wgm);

            attacker.PointsPoolScript = this.PointsPool;

            attacker.WaveRowIndex = mouseFigure.Row;
            attacker.PositionInRow = mouseFigure.Col;

            // A saved health above zero replaces Attacker.Health after SetDefaultValues. Zero, the
            // value on a freshly generated figure, leaves Health untouched here.
            if (mouseFigure.CurrentHealth > 0)
            {
                attacker.Health = mouseFigure.CurrentHealth;
            }

            mouse.SetActive(true);

            return mouse;
        }

        /// <summary>
        /// Picks a rank by mouse count. Under 50 only Private appears. Each later band up to 150
        /// adds one unlocked rank, since Random.Range(0, n) returns 0..n-1; past its band the
        /// highest unlocked rank stays.
        /// </summary>
        private MouseType GetNewMouseType()
        {
            int numberRange = 1;

            if (generatedMousecount < 50)
            {
                numberRange = 1;
            }
            else if (PlayerPrefsManager.IsMouseUnlocked(MouseType.Sergeant) && (generatedMousecount < 100 || !PlayerPrefsManager.IsMouseUnlocked(MouseType.Officer)))
            {
                numberRange = 2;
            }
            else if (PlayerPrefsManager.IsMouseUnlocked(MouseType.Officer) && (generatedMousecount < 150 || !PlayerPrefsManager.IsMouseUnlocked(MouseType.Drummer)))
            {
                numberRange = 3;
            }
            else if (PlayerPrefsManager.IsMouseUnlocked(MouseType.Drummer))
            {
                numberRange = 4;
            }

            // Example: 120 mice with Sergeant and Officer unlocked but Drummer locked. The
            // Sergeant branch fails because the count is not under 100 and Officer is unlocked.
            // The Officer branch holds, so ranks 0 to 2 are drawn.
            return (MouseType)UnityEngine.Random.Range(0, numberRange);
        }
        
    }
}
