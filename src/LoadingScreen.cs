/*
 * Loading screen that shows a version label and a title picture decoded at runtime from a bytes
 * resource. When the RemoveTittleScreen message arrives, it puts back the original sprite, turns
 * the image black, destroys the runtime texture, hides the version label and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : GameScreen
{

    public Image tittleImg;
    public GameObject loading;
    public Text version;
    Texture2D texTittle;

    Sprite spr;

    public override void Init()
    {
        base.Init();
        // Kept so RemoveTextureTittleScreen can restore the sprite set in the editor.
        spr = tittleImg.sprite;
        version.text = "1.0.2";
        version.enabled = true;
        loading.SetActive(true);
        LoadImage("ShareImages/TittleScreen");
        Messenger.AddListener("RemoveTittleScreen", RemoveTextureTittleScreen);
    }
    void LoadImage(string path)
    {        
        TextAsset textAsset;
        var rectSprite = new Rect();
        var pivotSprite = new Vector2();

        rectSprite.position = new Vector2(0, 0);
        // Texture2D.LoadImage resizes the texture to the decoded picture, so the picture must be
        // at least 1363x768 for this sprite rect to fit.
        rectSprite.size = new Vector2(1363, 768);         
        pivotSprite = new Vector2(0.5f, 0.5f);
        
        textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        // Destroys any earlier texture so repeated loads do not keep old ones in memory.
        if (texTittle != null)
        {
            Destroy(texTittle);
            texTittle = null;
        }        
        texTittle = new Texture2D((int)rectSprite.width, (int)rectSprite.height, TextureFormat.RGB24, false);

        texTittle.LoadImage(textAsset.bytes);
        tittleImg.sprite = Sprite.Create(texTittle, rectSprite, pivotSprite);
    }
    void RemoveTextureTittleScreen()
    {
        tittleImg.sprite = spr;
        tittleImg.color = Color.black;
        Destroy(texTittle);
        texTittle = null;
        version.enabled = false;
        // Unsubscribes so the cleanup happens only once.
        Messenger.RemoveListener("RemoveTittleScreen", RemoveTextureTittleScreen);
    }
}
