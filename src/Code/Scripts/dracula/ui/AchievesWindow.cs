/*
 * Builds a scrollable list with one grid row per achievement and a completed/total counter. The
 * grid fills each row through a callback that looks the achievement up by "achieve" plus the row
 * id, shows its real icon only when completed, and writes placeholder text for ids with no
 * achievement.
 */
using UnityEngine;
using ni.events;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.manuscript;
using ni.ui;
using ni.utils;
using ni.utils.str;
using ni;

namespace dracula.ui {
    public class AchievesWindow : UIWindowBase {
        /// <summary>
        /// Icon shown for achievements that are not completed.
        /// </summary>
        private static readonly Str str_achievementsico0 = Str.create("achievementsico0");

        private const float lineSpacing = 0.4f;
        private NISlideArea mySlider;
        private TextObjectTMP myCollectedText;

        public AchievesWindow() : base() { }

        protected override void onCreated() {
            base.onCreated();
            mySlider = getChildByName<NISlideArea>("NISlideArea");
            myCollectedText = getChildByName<TextObjectTMP>("CollectedText");

            setup();
        }

        private void setup() {
            IGridLayout gridLayout = mySlider.getContentContainer();
            gridLayout.setGridItemTemplate("Data/Windows/AchievesBoxItem"); // NON-LOCALIZED
            gridLayout.setParameters(1, 0, 0.1f, 0);

            // The row count equals the number of achievements, and the row id forms the lookup
            // key, e.g. id 3 gives "achieve3".
            gridLayout.setup((uint) AchieveManager.getAchievesCount(), delegate(int id, IWindowControl item) {
                Achieve achieve = AchieveManager.getAchieve("achieve" + id);
                BaseObject background = item.getBaseObject();
                MeshAnimatorObject achievementIcon = background.getChildByName<MeshAnimatorObject>("achieveLogo");
                TextObjectTMP achievementName = background.getChildByName<TextObjectTMP>("achieveName");
                TextObjectTMP achievementDescription = background.getChildByName<TextObjectTMP>("achieveDesc");

                if (achieve != null) {
                    achievementName.setText(achieve.getNameKey(), string.Empty);
                    achievementDescription.setText(achieve.getDescriptionKey(), string.Empty);
                    float nameHeight = achievementName.getTextHeight();
                    float descHeight = achievementDescription.getTextHeight();
                    // Centres the name and description block vertically: heights 0.3 and 0.5 give
                    // a total of 1.2, so the name sits at 0.3 and the description at -0.1.
                    float totalHeight = nameHeight + descHeight + lineSpacing;

                    achievementName.transform.localPosition = achievementName.transform.localPosition.SetY(totalHeight / 2 - nameHeight);
                    achievementDescription.transform.localPosition = achievementDescription.transform.localPosition.SetY(-totalHeight / 2 +
                                                                                                                          descHeight);

                    if (achievementIcon != null) {
                        achievementIcon.setMesh(achieve.getCompleted() ? achieve.getIcon() : str_achievementsico0);
                    }
                } else {
                    achievementName.setTextAsIs("Achieve" + id + " is not defined");
                    achievementDescription.setTextAsIs("Achieve" + id + " is not defined");
                }

                // Moves the whole row and its children onto the SlideArea layer.
                background.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
            });

            AchieveManager.getAchievesCount();
            // The counter's current text serves as the format string for completed/total before it
            // is set again.
            myCollectedText.setText(string.Format(myCollectedText.getText(),
                                                  AchieveManager.getCompletedAchievesCount() + "/" + AchieveManager.getAchievesCount()),
                                    string.Empty);
        }
    } //End class
} //End namespace
