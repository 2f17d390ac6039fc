// Stand-in for the NaughtyAttributes package: its inspector attributes, which change nothing at run time.
namespace NaughtyAttributes
{
    public class ReadOnlyAttribute : UnityEngine.PropertyAttribute { }

    public class ShowAssetPreviewAttribute : UnityEngine.PropertyAttribute
    {
        public ShowAssetPreviewAttribute(int width, int height) { }
    }
}
