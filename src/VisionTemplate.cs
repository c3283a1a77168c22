/*
 * A panel clip for large template files: a click loads the asset checker if needed and, once the
 * local file is ready, opens it as a new template.
 */
using UnityEngine.UI;
using Vision.MovieDirector;

    public class VisionTemplate : EvravelAssetPanelClip
    {
        protected override bool isUsingLargeFile
        {
            get
            {
                return true;
            }
        }
        protected override void OnPointerClicked()
        {
            loadCheckerIfItNotLoaded();
            // If the local file is not ready, the click does nothing more here.
            if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
            {
                LoadTemplate();
            }
        }

        private void LoadTemplate()
        {
            Editor.OpenNewTemplate(GetLocalFileName());
            LoadProjectManagerSceneScene.ClearOnNextLoad = true;
        }
    }
