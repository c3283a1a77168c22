/*
 * A font asset clip that is backed by a downloaded file. Its local path is
 * Storage.DocumentRoot/Fonts/ followed by the asset name and the url's extension. On click it
 * loads the asset checker if needed and, once the local file is ready, hands a UnityFontInfo for
 * that file to VAeditorFontSelector.SelectFont. When disabled, it tells the enclosing selector to
 * refresh its layout.
 */
using System.IO;
using TMPro;


namespace Vision.Assets
{
    public class RemoteFontAssetClip : EvravelAssetPanelClip
    {
        protected override bool isUsingLargeFile => true;
        private UnityFontInfo fontInfo;

        private void OnDisable()
        {
            GetComponentInParent<VAeditorFontSelector>()?.ChildDisabled();
        }
        public override string GetLocalFileName()
        {
            try
            {
                // For the name Serif and a url ending in .ttf, this gives
                // DocumentRoot/Fonts/Serif.ttf. Any exception here falls back to the base path.
                var currentFontsLocalFileName = loadedAssetInfo.name;
                var fileExtension = Path.GetExtension(loadedAssetInfo.url);
                return Path.Combine(Storage.DocumentRoot, "Fonts", currentFontsLocalFileName + fileExtension);
            }
            catch
            {
                return base.GetLocalFileName();
            }
        }
        protected override void OnPointerClicked()
        {
            loadCheckerIfItNotLoaded();

            if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
                SetFontFile();
        }
        private void SetFontFile()
        {
            // Built once and reused on later clicks; CN_Support is always true for remote fonts.
            if (fontInfo == null)
            {
                fontInfo = new UnityFontInfo()
                {
                    CN_Support = true,
                    DisplayName = loadedAssetInfo.name,
                    SourceFile = GetLocalFileName(),
                };
            }
            VAeditorFontSelector.SelectFont(fontInfo);
        }
    }
}
