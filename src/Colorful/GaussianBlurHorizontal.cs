/*
 * Runs the horizontal half of a Gaussian blur through the base class's material. It sets
 * _Direction to one texel step along x at the downscaled width. The one-pass path blits straight
 * to the destination. The multi-pass path ping-pongs between two temporary textures and copies the
 * last result out.
 */
using UnityEngine;

namespace Colorful {
    public class GaussianBlurHorizontal : GaussianBlur
    {
        protected override void OnePassBlur(RenderTexture source, RenderTexture destination)
        {
            // For width 1024 and Downscaling 2 this gives 512, so the step is 1/512.
            int w = Mathf.FloorToInt(source.width / Downscaling);

            Material.SetVector("_Direction", new Vector2(1.0f / w, 0.0f));
            Graphics.Blit(source, destination, Material);
        }

        protected override void MultiPassBlur(RenderTexture source, RenderTexture destination)
        {
            int w = Mathf.FloorToInt(source.width / Downscaling);
            int h = Mathf.FloorToInt(source.height / Downscaling);

            var direction = new Vector2(1.0f / w, 0.0f);

            var tempTexture = RenderTexture.GetTemporary(w, h, 0, source.format);
            var tempTexture2 = RenderTexture.GetTemporary(w, h, 0, source.format);

            Material.SetVector("_Direction", direction);
            Graphics.Blit(source, tempTexture, Material);

            // True means the latest result is in tempTexture.
            var swapped = true;

            // With Passes 3, the first pass writes tempTexture, then tempTexture2, then
            // tempTexture again, which is what gets copied out.
            for (var i = 1; i < Passes; i++)
            {
                Material.SetVector("_Direction", direction);

                if (swapped)
                    Graphics.Blit(tempTexture, tempTexture2, Material);
                else
                    Graphics.Blit(tempTexture2, tempTexture, Material);

                swapped = !swapped;
            }

            // A blit without a material is a plain copy.
            if (swapped)
                Graphics.Blit(tempTexture, destination);
            else
                Graphics.Blit(tempTexture2, destination);

            RenderTexture.ReleaseTemporary(tempTexture);
            RenderTexture.ReleaseTemporary(tempTexture2);
        }
    }
}
