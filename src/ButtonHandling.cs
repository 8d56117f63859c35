/*
 * Marks the chosen cannon ammo as the selected shot and tints its button in the ammo box, setting
 * every other "Button" child back to white.
 */
using Assets.Scripts;
using Assets.Scripts.Store;
using UnityEngine;
using UnityEngine.UI;

public class ButtonHandling : MonoBehaviour {
    private GameObject _ammoBox;

    void Start()
    {
        // _ammoBox is looked up only in the Level01 scene and stays null elsewhere.
        if(Application.loadedLevelName == "Level01")
        {
            _ammoBox = GameObject.Find("InfoBox/AmmoBox");
        }
    }

    public void SelectAmmoType(int ammoType)
    {
        SelectAmmoType(ammoType, false);
    }

    /// <summary>
    /// Skips the IsGameStopped check, so a starting ammo can be chosen while the game is paused.
    /// </summary>
    public void SelectAmmoTypeInicialize(int ammoType)
    {
        SelectAmmoType(ammoType, true);
    }

    private void SelectAmmoType(int ammoType, bool inicialize)
    {
        if (!GameManager.IsGameStopped || inicialize)
        {
          // Ammo that cannot fire leaves the current selection and tints as they are.
          if (SceneObjectsKeeper.Singleton.CatDefender.CurrentAmmo[ammoType].CanIShot)
          {
            GameManager.SelectedShot = (CannonShot)ammoType;

            string key = ((CannonShot)ammoType).ToString();

            foreach (Transform t in _ammoBox.transform)
            {
                if (t.gameObject.name.StartsWith("Button"))
                {
                    // A button matches when its name is "Button" followed by the CannonShot name,
                    // for example "ButtonShell".
                    if (t.gameObject.name == "Button" + key)
                    {
                        GameObjectHelper.SetImageColor(t.gameObject, new Color(1f, 0.58f, 0.58f));
                    }
                    else
                    {
                        GameObjectHelper.SetImageColor(t.gameObject, Color.white);
                    }
                }
            }
          }
        }
    }
}
