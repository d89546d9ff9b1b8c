/*
 * Shows one full-screen banner ad picked at random from up to two configured codes. A static step
 * code, advanced each frame by Update, drives it: ShowAd sets -1, Initilize requests the address
 * taken from the chosen code (0), CathData splits the reply (2), the picture downloads (3), and
 * OnGUI draws it (4). Closing or clicking returns to -1, but nothing reloads until ShowAd runs
 * again.
 */
using UnityEngine;

public class MGA : MonoBehaviour
{
    /// <summary>
    /// Awake fills this from index 0, so only the first NetsAdded entries are meaningful.
    /// </summary>
    static string[] AllNetworks = new string[10];
    static int NetsAdded = 0;
    static int NetsChoisen = 0;
    static int Count = 0;
    /// <summary>
    /// Step code shared by all instances; it stays at -2 until ShowAd first runs.
    /// </summary>
    static int AdStatus = -2;
    static bool WaitingAd = false;
    public static bool AdCanBeShown = true;
    static string[] URLArray = new string[10];
    static string NameOfThisObject = string.Empty;
    static string AdressLine = string.Empty;
    static string RotatorGetCode = string.Empty;


    public string AdvertiserCode = string.Empty;
    public string RunCPACode = string.Empty;

    public string[] DontShow = new string[10];
  
    //All others
    public Texture2D Cross;
    Rect CanselCross;
    public Texture2D Background;
    Rect AdPlacePicR;
    Rect AdPlace;
    Vector2 BannerPlace;
  
    public bool ShowAtStart = true;
    float BannerWidth;

    static UnityEngine.Networking.UnityWebRequest ActionPayR;
    static WWW AdBanner;
    Texture2D Banner;
    float DelayAd;

    public GUIStyle EmptyGUI;


    // Use this for initialization
    void Awake ()
    {
        AdCanBeShown = true;
        NameOfThisObject = this.gameObject.name;

    
  

        NetsAdded = 0;
    
        // Empty codes are skipped, so NetsAdded ends between 0 and 2.
        if( AdvertiserCode != string.Empty)
        {
            AllNetworks[NetsAdded] = AdvertiserCode;
            NetsAdded = NetsAdded + 1;
        }

        if (RunCPACode != string.Empty)
        {
            AllNetworks[NetsAdded] = RunCPACode;
            NetsAdded = NetsAdded + 1;
        }
    }

    void Start ()
    {
        if (ShowAtStart)
        {
            ShowAd();
        }

        // On a 1000x500 screen the banner is 600 wide at (200,25), the cross is at (750,25) and
        // 50x50, and the picture is at (250,50) and 500x445.
        BannerWidth = Screen.width * 0.6f;
        BannerPlace.x = Screen.width * 0.2f;
        BannerPlace.y = Screen.height * 0.05f;

        AdPlace = new Rect(BannerPlace.x,BannerPlace.y,BannerWidth,Screen.height * 1.0f);
        CanselCross = new Rect(BannerPlace.x + BannerWidth - Screen.width * 0.05f, BannerPlace.y - Screen.height * 0.00f, Screen.height * 0.1f, Screen.height * 0.1f);

        AdPlacePicR = new Rect(BannerPlace.x + Screen.width * 0.05f, BannerPlace.y + Screen.height * 0.05f, BannerWidth - Screen.width * 0.1f, Screen.height * 0.89f);

    }

    public void CathData(string Data)
    {
        if(AdStatus == 0)
        {
            // Splits on the double-quote character and keeps the empty tokens between adjacent
            // quotes.
            URLArray = Data.Split("\""[0]);
            AdStatus = 2;
        }
    }


    public static void Initilize()
    {
        // The upper bound is exclusive, so each added code is equally likely; with none added
        // there is nothing to request.
        NetsChoisen = Random.Range(0, NetsAdded);

        if (WaitingAd == true && NetsAdded > 0)
        {

            URLArray = AllNetworks[NetsChoisen].Split("\""[0]);
            Count = URLArray.Length - 1;
            // The scan runs downward, so the lowest-index token that contains "//" wins: tokens
            // [a, x//y, b, p//q] give x//y. With no match, the previous address is reused.
            while (Count > -1)
            {
                if (URLArray[Count].Contains("//"))
                {
                    RotatorGetCode = URLArray[Count];
                }
                Count = Count - 1;
            }
            WaitingAd = false;
            // Cleared so that Update cannot start a second request while this one is in flight.
            AdCanBeShown = false;
            ActionPayR = UnityEngine.Networking.UnityWebRequest.Get(RotatorGetCode);
            ActionPayR.SendWebRequest();
            AdStatus = 0;
        }
    }

    public static void ShowAd()
    {
        if ( AdStatus != 10)
        {
            // These are the flags Update checks at step -1 before it calls Initilize on its next
            // frame.
            WaitingAd = true;
            AdCanBeShown = true;
            AdStatus = -1;
            Debug.Log("show");
        }
    }
    void Update()
    {

        if (AdStatus == -1)
        {
            if (AdCanBeShown == true && WaitingAd == true)
            {   
                Initilize();
            }
        }

       
        if (AdStatus == 0 && ActionPayR.isDone)
        {
            CathData(ActionPayR.downloadHandler.text);
        }

        if (AdStatus == 2)
        {
            // The reply's token 1 is the picture's address and token 3 the click's.
            AdBanner = new WWW(URLArray[1]);
            AdStatus = 3;
        }

        if (AdStatus == 3 && AdBanner.isDone)
        {
            Banner = AdBanner.texture;
            AdStatus = 4;
        }

        // This is reset every frame, so an ad that has been closed stays hidden until ShowAd is
        // called again.
        WaitingAd = false;
    }


    void OnGUI()
    {

        GUI.depth = -99;


        if (AdStatus == 4)
        {
            if(Background != null)
            {
                GUI.DrawTexture(AdPlace,Background);
            }


            // Closing returns to step -1 without opening any link.
            if (GUI.Button(CanselCross, Cross, EmptyGUI))
            {
                AdStatus = -1;
            }

            if (GUI.Button(AdPlacePicR, Banner,EmptyGUI))
            {
                // The click address opens only when the chosen code contains one of two marker
                // substrings.
                if (AllNetworks[NetsChoisen].Contains("actionpay") == true)
                {
                    Application.OpenURL(URLArray[3]);
                }

                if (AllNetworks[NetsChoisen].Contains("runcpa") == true)
                {
                    Application.OpenURL(URLArray[3]);
                }

                AdStatus = -1;


            }
        }

    }
}
