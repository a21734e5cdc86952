/*
 * Shows a level number and chapter name, then closes itself. OnDataPackReceived expects a
 * LevelIdentification and fills both text meshes from the UI localization table. The level text
 * comes from a localized format string, and the chapter name from a key built from the campaign
 * id. OnStart schedules Close after 1.5 seconds. The layer effect callbacks raise Closed when
 * removal starts and ClosedAnimationEnded when it finishes.
 */
using System;
using peldador.Cydevex.LevelManagement;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.tk2d;
using UnityEngine;

namespace peldador.Cydevex.Views.LayerSystemViews
{
    public class LevelIntroView : IInputReceivable
    {
        /// <summary>
        /// For example, campaign id 2 gives the key CHAPTER_2_NAME.
        /// </summary>
        private const string CHAPTER_NAME_FORMAT = "CHAPTER_{0}_NAME";
        private const float DISPLAY_TIME = 1.5f;

        [SerializeField]
        private tk2dTextMesh _levelNameTextMesh;
        [SerializeField]
        private tk2dTextMesh _chapterNameTextMesh;

        public delegate void LevelIntroViewHandler(LevelIntroView levelIntroView);
        public event LevelIntroViewHandler Closed;
        public event LevelIntroViewHandler ClosedAnimationEnded;

        public override void OnStart()
        {
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, delegate
            {
                Close();
            }, 1, DISPLAY_TIME);
        }

        public override void OnDataPackReceived(object dataPack)
        {
            // The cast throws InvalidCastException if the datapack is not a LevelIdentification.
            LevelIdentification levelIdentification = (LevelIdentification)dataPack;

            string levelNameText = LocalizationManager.GetText("UI", "LEVEL_NAME_FORMAT");
            // The localized format string receives the level id as its {0} argument.
            string formattedLevelNameText = String.Format(levelNameText, levelIdentification.LevelId);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_levelNameTextMesh), formattedLevelNameText, true);

            string chapterNameKey = String.Format(CHAPTER_NAME_FORMAT, levelIdentification.CampaignId);
            string chapterNameText = LocalizationManager.GetText("UI", chapterNameKey);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_chapterNameTextMesh), chapterNameText, true);

        }

        public override void OnLayerEffectStarted(bool removing)
        {
            // Closed is raised at the start of the removal effect, before ClosedAnimationEnded.
            if (removing && Closed != null)
            {
                Closed(this);
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            if (removing && ClosedAnimationEnded != null)
            {
                ClosedAnimationEnded(this);
            }
        }

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject, false, true);
        }
    }
}
