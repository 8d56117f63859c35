/*
 * Builds file paths inside the app's persistent data folder for saved scores, survival games and
 * per-level XML files, and returns Resources paths for sprite folders. It also opens a store page
 * by URL. Each data path picks its separator by checking whether the folder path already contains
 * a forward slash, and falls back to a backslash otherwise, so the appended file name matches the
 * folder's own style.
 */
using UnityEngine;

namespace Assets.Scripts {
    class Helper {
        public static string GetLocalScorePath() {
            if (Application.persistentDataPath.Contains("/")) {
                return Application.persistentDataPath + @"/localScore.xml";
            } else {
                return Application.persistentDataPath + @"\localScore.xml";
            }
        }

        public static string GetSurvivalXMLPath() {
            if (Application.persistentDataPath.Contains("/")) {
                return Application.persistentDataPath + @"/survivalGame.xml";
            } else {
                return Application.persistentDataPath + @"\survivalGame.xml";
            }
        }

        public static string GetLevelXMLPath(int level) {
            if (Application.persistentDataPath.Contains("/")) {
                // The level number is concatenated as text, so level 3 in a folder that uses
                // slashes gives "<folder>/l_3.xml".
                return Application.persistentDataPath + @"/l_" + level + ".xml";
            } else {
                return Application.persistentDataPath + @"\l_" + level + ".xml";
            }
        }

        public static void RateUsOpenLink() {
            Application.OpenURL("market://details?id=com.RenvoNix.MiceInvasion");
        }

        public static string GetShotInfoPath() {
            return "Images/Defender/shotinfo";
        }

        public static string GetMouseUniformInfoPath(string selectedMouseType) {
            // The folder name is the uniform's enum name as given by the caller, so a uniform
            // named X resolves to "Images/Attackers/X/Info".
            return "Images/Attackers/" + selectedMouseType + "/Info";
        }
    }
}
