/*
 * Holds one help entry: a localization key for its title and an optional image path. The
 * description key is derived from the title key, so "Tutorial.Controls" gives
 * "Tutorial.Controls.Detail".
 */
namespace Assets.Scripts.Help {
    public class HelpItem {
        public HelpItem() { }

        public HelpItem(string titleKey, string imagePath) {
            this.TitleKey = titleKey;
            this.ImagePath = imagePath;
        }

        public string TitleKey { get; set; }

        public string DescriptionKey { get { return this.TitleKey + ".Detail"; } }

        public string ImagePath { get; set; }
    }
}
