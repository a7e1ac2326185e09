// Stand-in for SVG Importer: the asset holding a vector graphic and the component that shows it (the host draws
// nothing; the renderer's mesh takes the graphic's extent, so its bounds are the icon's size).
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : Object
    {
        /// <summary>The graphic's extent in its own plane; a blank asset has none.</summary>
        public Bounds bounds;
    }

    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class SVGRenderer : MonoBehaviour
    {
        [SerializeField] SVGAsset graphic;

        public SVGAsset vectorGraphics
        {
            get => graphic;
            set
            {
                graphic = value;
                GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = value != null ? value.bounds : default };
            }
        }
    }
}
