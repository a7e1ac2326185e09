// Stand-in for SVG Importer: the asset holding a vector graphic and the component that shows it (the host draws nothing).
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : Object
    {
    }

    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class SVGRenderer : MonoBehaviour
    {
        public SVGAsset vectorGraphics;
    }
}
