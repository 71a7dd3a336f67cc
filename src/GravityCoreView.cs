/*
 * Drives the core's visuals on the lottery screen: glow scale and tint, background colour,
 * particle systems, and the result labels and buttons. Init must run first to cache the glow's
 * shared material and its resting scale, and Restore then resets everything for a hero or a gift
 * round. StartEnterCube and StartExitCube grow and shrink the glow between its resting scale and
 * 1.25 times that, resuming from the current scale. Explosion stops the particles and runs a
 * coroutine that blows the glow up, fades it, opens the surprise, disables that cube's physics and
 * then reveals the labels and buttons on a timer.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class GravityCoreView : MonoBehaviour {
    private const string NameMaterialTintColor = "_TintColor";

    private const string NameMaterialMainColor = "_MainColor";

    private const float MaxExplosionScaleGlow = 100.0f;

    private const float EnterScaleGlow = 1.25f;

    public PokemonCubes pokemonCubes;
    public GameObject Glow;
    public GameObject Glow1;
    public GameObject Spiral;
    public GameObject PartsShell;
    public GameObject AmbientParts;
    public GameObject AmbientPartsBurst;

    public float TimeExplosion;
    public float TimeHide;

    public Color GlowColor;
    public Color ExplosionColor;
    public Color GlowColorEnter;

    public Color GlowGiftColor;
    public Color GlowGiftColorEnter;

    

    public Color BackFirstColor;
    public Color BackAfterColor;

    public Material BackMaterial;

    public GameObject playBtn;
    public GameObject backBtn;
    public GameObject okBtn;
    public GameObject heroName;
    public GameObject heroDesc;
    public GameObject coinsName;

    /// <summary>
    /// This is the shared material, so every tint change shows on all renderers that use it.
    /// </summary>
    private Material glowMat;

    private Color tempGlowColor;

    /// <summary>
    /// Glow scale recorded by Init. Restore and ExitCube return to it, and the enter and exit
    /// fractions are measured from it.
    /// </summary>
    private Vector3 minScale;

    private Vector3 enterCubeScale;

    /// <summary>
    /// Chooses between the hero and gift colour pairs and decides which result controls appear.
    /// Only Restore sets it.
    /// </summary>
    private bool _isHeroSurprise;

    public void Init() {
        glowMat = Glow.GetComponent<MeshRenderer>().sharedMaterial;
        minScale = Glow.transform.localScale;
        enterCubeScale = EnterScaleGlow * minScale;
    }
    
    /// <summary>
    /// Call after Init, because this uses glowMat and minScale; it also hides the hero description
    /// left over from an earlier round.
    /// </summary>
    public void Restore(bool isHeroSurprise){
        _isHeroSurprise = isHeroSurprise;

        heroDesc.SetActive(false);

        BackMaterial.SetColor(NameMaterialMainColor,BackFirstColor);
        
        glowMat.SetColor(NameMaterialTintColor,_isHeroSurprise ? GlowColor : GlowGiftColor);

        AmbientParts.GetComponent<ParticleSystem>().Play();
        AmbientPartsBurst.GetComponent<ParticleSystem>().Play();
        PartsShell.GetComponent<ParticleSystem>().Play();

        Glow.transform.localScale = minScale;
        Glow1.gameObject.SetActive(true);
        Spiral.gameObject.SetActive(true);
    }

    public void Explosion(GameObject surprise,PokemonCub pokemonCub){
        AmbientPartsBurst.GetComponent<ParticleSystem>().Stop();
        PartsShell.GetComponent<ParticleSystem>().Stop();
        AmbientParts.GetComponent<ParticleSystem>().Stop();

        PartsShell.GetComponent<ParticleSystem>().Clear();
        AmbientParts.GetComponent<ParticleSystem>().Clear();
        AmbientPartsBurst.GetComponent<ParticleSystem>().Clear();

        Glow1.gameObject.SetActive(false);
        Spiral.gameObject.SetActive(false);

        // Cancels any running enter or exit animation so it cannot overwrite the glow scale during
        // the explosion.
        StopAllCoroutines();
        StartCoroutine(GlowExplosion(surprise,pokemonCub));
    }

	IEnumerator GlowExplosion (GameObject surprise, PokemonCub pokemonCub) {
        // The glow grows from its resting scale to 100 on every axis with a sine ease-in, while
        // the tint moves from the round's base colour to ExplosionColor.
        Vector3 delta = Vector3.one * MaxExplosionScaleGlow - minScale;
        float step = 0;
        // The loop steps by frame time, so its last step usually stays below 1; the assignment
        // after the loop sets the full size.
        for(float i = 0;i<= TimeExplosion;i+= Time.deltaTime) {
            step = Easing.EaseIn(i / TimeExplosion, EasingType.Sine);
            Glow.transform.localScale = minScale + delta * step;

            glowMat.SetColor(NameMaterialTintColor, Color.Lerp(_isHeroSurprise ? GlowColor : GlowGiftColor, ExplosionColor, step));
          
            yield return null;
        }

        Glow.transform.localScale = Vector3.one * MaxExplosionScaleGlow;

        // The fade keeps the explosion colour, starts from GlowColor's alpha and reaches 0 after
        // TimeHide seconds.
        float alfha = GlowColor.a;
        tempGlowColor = ExplosionColor;

        BackMaterial.SetColor(NameMaterialMainColor, 
                              BackAfterColor);

        surprise.SetActive(true);
        // The surprise object must carry an Animator that has an Open trigger.
        surprise.GetComponent<Animator>().SetTrigger("Open");

        pokemonCubes.DisablePhysic(pokemonCub);
      
        for(float i = 0; i<= TimeHide; i += Time.deltaTime) {
           // Alpha moves from the base alpha toward 0. The explicit zero after the loop covers a
           // last frame that stops short of TimeHide.
           tempGlowColor.a = alfha - alfha * Easing.EaseOut(i / TimeHide, EasingType.Sine);

            glowMat.SetColor(NameMaterialTintColor, tempGlowColor);

            yield return null;
        }

        tempGlowColor.a = 0;
        glowMat.SetColor(NameMaterialTintColor, tempGlowColor);

        // After the fade there is a 2 second wait before the coin label, shown only for gift
        // rounds, and 1.5 seconds more before the name and the buttons.
        yield return new WaitForSeconds(2f);

        if(!_isHeroSurprise) {
            coinsName.SetActive(true);
        }

        yield return new WaitForSeconds(1.5f);

        heroName.SetActive(true);

        if(_isHeroSurprise) {
            heroDesc.SetActive(true);
            playBtn.SetActive(true);
            backBtn.SetActive(true);
        } else {
            okBtn.SetActive(true);
        }
    }

    public void StartEnterCube(float maxTime){
        StopAllCoroutines();

        Vector3 delta = enterCubeScale - minScale;

        // How far the glow still is from full enter size, as a share of the whole range, read from
        // x alone, so the glow is expected to scale uniformly.
        Vector3 cDelta = enterCubeScale - Glow.transform.localScale;

        float cCountDelta = cDelta.x / delta.x;

        // The coroutine starts partway so only the remaining growth plays. Example: resting x 1,
        // enter x 1.25 and current x 1.1 give cDelta 0.15 and a share of 0.6, so with maxTime 1 it
        // starts at 0.4.
        float time = maxTime - maxTime* cCountDelta;

        StartCoroutine(EnterCube(delta,maxTime,time));
    }

    IEnumerator EnterCube(Vector3 delta,float maxTime,float startTime) {        
        float step = 0;
        for(float i = startTime;i<= maxTime;i+= Time.deltaTime) {
            // Step scales i against the full maxTime, so a late start begins from the partial
            // scale rather than from zero.
            step = Easing.EaseOut(i / maxTime, EasingType.Linear);
            Glow.transform.localScale = minScale + delta * step;

            if(_isHeroSurprise) {
                glowMat.SetColor(NameMaterialTintColor,
                         Color.Lerp(GlowColor, GlowColorEnter, step));
            } else {
                glowMat.SetColor(NameMaterialTintColor,
                            Color.Lerp(GlowGiftColor, GlowGiftColorEnter, step));
            }

            yield return null;
        }

        Glow.transform.localScale = enterCubeScale;

        glowMat.SetColor(NameMaterialTintColor,_isHeroSurprise ? GlowColorEnter : GlowGiftColorEnter);
    }

    public void StartExitCube(float maxTime) {
        StopAllCoroutines();

        Vector3 delta = enterCubeScale - minScale;

        Vector3 cDelta = Glow.transform.localScale - minScale;

        // Share of the range the glow has already grown. Example: current x 1.2 on a 1 to 1.25
        // range gives 0.8, so the coroutine starts at 0.2 times maxTime.
        float cCountDelta = cDelta.x / delta.x;

        float time = maxTime - maxTime * cCountDelta;

        StartCoroutine(ExitCube(delta,maxTime,time));
    }

    IEnumerator ExitCube(Vector3 delta , float maxTime, float startTime) {
        float step =  0;
        for(float i = startTime; i <= maxTime; i += Time.deltaTime) {
            // Step falls from 1 minus startTime/maxTime toward 0, so the scale and tint move back
            // toward their resting values.
            step = Easing.EaseIn(1 - i / maxTime, EasingType.Linear);
            Glow.transform.localScale = minScale + delta * step;

            if(_isHeroSurprise) {
                glowMat.SetColor(NameMaterialTintColor,
                         Color.Lerp(GlowColor, GlowColorEnter, step));
            } else {
                glowMat.SetColor(NameMaterialTintColor,
                            Color.Lerp(GlowGiftColor, GlowGiftColorEnter, step));
            }

            yield return null;
        }

        Glow.transform.localScale = minScale;

        glowMat.SetColor(NameMaterialTintColor, _isHeroSurprise ? GlowColor : GlowGiftColor);
    }
}
