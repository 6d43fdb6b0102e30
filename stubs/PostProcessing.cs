// Stand-in for Unity's post-processing package, not the package: the volume's weight is only held.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Component
    {
        public float weight;
    }

    public class LensDistortion
    {
    }
}
