// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>Plain state; nothing is drawn.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];

        private Material instanceMaterial;

        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material material
        {
            get
            {
                if (instanceMaterial == null) instanceMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return instanceMaterial;
            }
            set { instanceMaterial = value; sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; sharedMaterials = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
    }
}
