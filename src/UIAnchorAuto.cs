/*
 * Chooses SD, HD or SHD versions of one atlas and two fonts by screen height and sets them as
 * replacements of the reference atlas and fonts, so NGUI widgets that point at the references draw
 * with the chosen set. This runs in Awake, after the localisation table is loaded and the saved
 * language restored. It does nothing in the editor while disableInEditor is set. The two
 * resolution labels, if assigned, show the screen size.
 */
using UnityEngine;

public class UIAnchorAuto : MonoBehaviour { 

    public UIAtlas ReferenceAtlas;  
    public string SDAtlasName;
    public string HDAtlasName;
    public string SHDAtlasName;
    
    public UIFont ReferenceFont;  
    public string SDFontName;
    public string HDFontName;
    public string SHDFontName;

    public UIFont ReferenceFontBis;  
    public string SDFontNameBis;
    public string HDFontNameBis;
    public string SHDFontNameBis;

    public GameObject ReplacementAtlas;
    public GameObject ReplacementFont;
    public GameObject ReplacementFontBis;

    public bool disableInEditor = true;

    public int HDResolutionCutOff = 960;
    public int SHDResolutionCutOff = 2048;

    public UILabel screenWidthLabel;
    public UILabel screenHeightLabel;

    public TextAsset localisationTable;

    void Awake () {


        if( disableInEditor && Application.isEditor )
            return;

        initLanguages();
     
        int resolutionHeight = Screen.height;
        int resolutionWidth = Screen.width;

        Debug.Log(""+resolutionWidth+"x"+resolutionHeight);

        if(screenHeightLabel)
            screenHeightLabel.text = resolutionHeight.ToString();
       
        if(screenWidthLabel)
            screenWidthLabel.text = resolutionWidth.ToString();
        
        string atlasName = SDAtlasName;
        string fontName = SDFontName;
        string fontNameBis = SDFontNameBis;

        // The cut-offs are inclusive and SHD is tested first. With the defaults, a height of 2048
        // picks SHD, 1536 picks HD and 640 stays SD.
        if( resolutionHeight >= SHDResolutionCutOff){
            atlasName = SHDAtlasName;
            fontName = SHDFontName;
            fontNameBis = SHDFontNameBis;
        }
        else if( resolutionHeight >= HDResolutionCutOff){
            atlasName = HDAtlasName;
            fontName = HDFontName;
            fontNameBis = HDFontNameBis;
        }

        // Each name is loaded from Resources/Atlases or Resources/Fonts and its component is used
        // at once, so a prefab with that name, carrying a UIAtlas or UIFont, must exist there.
        ReplacementAtlas = Resources.Load("Atlases/"+atlasName) as GameObject;
        Debug.Log("ReplacementAtlas name : "+atlasName);
        Debug.Log("ReplacementAtlas : "+ReplacementAtlas);
        ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
           
        ReplacementFont = Resources.Load("Fonts/"+fontName) as GameObject;
        Debug.Log("ReplacementFont name : "+fontName);
        Debug.Log("ReplacementFont : "+ReplacementFont);
        ReferenceFont.replacement = ReplacementFont.GetComponent<UIFont>();

         ReplacementFontBis = Resources.Load("Fonts/"+fontNameBis) as GameObject;
        Debug.Log("ReplacementFontBis name : "+fontNameBis);
        Debug.Log("ReplacementFontBis : "+ReplacementFontBis);
        ReferenceFontBis.replacement = ReplacementFontBis.GetComponent<UIFont>();
    }

    void initLanguages() {
		
		if( localisationTable!=null ) 
			Localization.Load(localisationTable);
		
		// Without a saved choice the first known language is used, and unlike the splash screen,
		// nothing is written back to PlayerPrefs.
		string defaultLanguage = PlayerPrefs.GetString("savedLanguage",Localization.knownLanguages[0]);
		Localization.language = defaultLanguage;

        foreach(string language in Localization.knownLanguages)
            Debug.Log("Aviable language : "+language);


		Debug.Log("LANGUAGE:"+Localization.language);
        Debug.Log("GameTitle:"+Localization.Get("GameTitle"));
	}
}
