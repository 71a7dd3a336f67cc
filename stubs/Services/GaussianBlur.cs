// Stand-in for the Colorful image effects' Gaussian blur base, which src/Colorful/GaussianBlurHorizontal.cs
// extends: it picks the one-pass or the multi-pass blur for each rendered image.
using UnityEngine;

namespace Colorful
{
    public abstract class GaussianBlur : MonoBehaviour
    {
        public int Passes = 1;
        public float Downscaling = 1f;

        [System.NonSerialized]
        private Material _material;

        protected Material Material
        {
            get
            {
                if (_material == null)
                    _material = new Material();
                return _material;
            }
        }

        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (Passes > 1)
                MultiPassBlur(source, destination);
            else
                OnePassBlur(source, destination);
        }

        protected abstract void OnePassBlur(RenderTexture source, RenderTexture destination);

        protected abstract void MultiPassBlur(RenderTexture source, RenderTexture destination);
    }
}
