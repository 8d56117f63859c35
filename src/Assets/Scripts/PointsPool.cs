/*
 * Shows floating score numbers from a reusable pool of text objects kept under this component's
 * transform. OnEnable tints the prefab's text for the current scene and, on the first enable only,
 * fills the pool with ten instances whose Text is disabled. ShowPoint reuses the first instance
 * with a disabled Text, or creates and keeps a new one when every entry is busy, then hands it to
 * PointsScript.Show, which enables the Text and later disables it again. A disabled Text component
 * is therefore the only marker of a free slot, and both classes rely on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PointsPool : MonoBehaviour
    {
        public GameObject PointsPrefab;

        /// <summary>
        /// Pooled instances; null until the first OnEnable, and ShowPoint depends on it being
        /// filled.
        /// </summary>
        private List<GameObject> points;

        /// <summary>
        /// Size of the initial pool only; ShowPoint grows the list past it whenever every entry is
        /// showing.
        /// </summary>
        private int pooledAmount = 10;

        #region MonoBehaviour

        private void OnEnable()
        {
            Color color = Color.white;
            // On the kitchen scene the text is black instead of white.
            if (GameManager.FightScene == (int)FightSceneEnum.Kitchen)
            {
                color = Color.black;
            }

            // Applied before the early return below, so the prefab carries the current scene's
            // colour on every enable, not only the first.
            GameObjectHelper.SetTextColor(this.PointsPrefab, color);

            // First create the backup list, once; a pool enabled again keeps its entries.
            if (points != null)
            {
                return;
            }
            points = new List<GameObject>();

            for (int i = 0; i < pooledAmount; i++)
            {
                GameObject gameObject = Instantiate(PointsPrefab) as GameObject;
                gameObject.transform.SetParent(this.gameObject.transform);
                // Reset after parenting, because SetParent keeps the world scale by changing the
                // local scale.
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                Text textComponent = gameObject.GetComponent<Text>();
                // A disabled Text marks the instance as free for ShowPoint.
                textComponent.enabled = false;
                points.Add(gameObject);
            }
        }

        private void OnDestroy()
        {
            try
            {
                if (points != null)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        Destroy(points[i]);
                    }
                    points = null;
                }
            }
            catch
            {
            }
        }

        #endregion MonoBehaviour

        public void ShowPoint(Vector3 position, int score)
        {
            PointsScript pointsscript = null;

            // First try to get gameobject from pool
            for (int i = 0; i < points.Count; i++)
            {
                Text textComponent = points[i].GetComponent<Text>();
                if (!textComponent.enabled)
                {
                    points[i].transform.localPosition = position;
                    pointsscript = points[i].GetComponent<PointsScript>();
                    break;
                }
            }

            // Create new object if no one of te pool no found.
            if (pointsscript == null)
            {
                // Created at the given position in world space, then localPosition is set after
                // parenting, so the final placement matches the reuse path above, which also sets
                // localPosition.
                GameObject gameObject = (GameObject)Instantiate(PointsPrefab, position, Quaternion.identity);
                gameObject.transform.SetParent(this.gameObject.transform);
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                gameObject.transform.localPosition = position;
                // New instances stay in the pool, so the list only grows.
                points.Add(gameObject);
                pointsscript = gameObject.GetComponent<PointsScript>();
            }

            // Show enables the Text, which marks this entry as busy until it hides itself.
            pointsscript.Show(score);
        }
    }
}
