/*
 * Shows a short-lived popup bubble on the map, either for a land tile (built from its BuildData)
 * or for a map event (built from a comma-separated string). Both builders instantiate the
 * "LandInfo" prefab, fill its text from SYSTEM_MSG templates, size the border around the text,
 * place it next to the map position and attach it to the map background. When the popup's own
 * Start runs, it stores itself in a static field and schedules exitView after 1.2 seconds.
 * exitView hides the map selection marker, clears that field and detaches the popup.
 */
using UnityEngine;
using System.Collections;

public class LandInfoView : ViewBase
{

    /// <summary>
    /// Holds the most recently started popup; exitView sets it back to null.
    /// </summary>
    public static LandInfoView _LandInfoView = null;

    public static LandInfoView delegates()
    {

        return _LandInfoView;
    }

    protected override void Start()
    {
        _LandInfoView = this;

        // Invoked by method name, so renaming exitView would silently stop the popup from closing.
        Invoke("exitView", 1.2f);

    }

    public static void expireView(BuildData builddata)
    {

        GameObject gameObject = (GameObject)Instantiate(ViewBase.loadPrefab("LandInfo"), new Vector3(0, 0, 0), Quaternion.identity);
        exSpriteBorder btitle = gameObject.GetComponent<exSpriteBorder>();
        // Assumes the prefab has at least three exSprite children; only the first three are
        // matched by name.
        exSprite[] infoimg = gameObject.GetComponentsInChildren<exSprite>();


        float picH = 0;
        float picH2 = 0;
        float pic2x = 0;

        // Indices default to 0, so a sprite name that is not found falls back to the first sprite.
        int iface = 0;
        int ilandup = 0;
        int isealed = 0;
        for (int i = 0; i < 3; i++)
        {
        switch(infoimg[i].name)
        {
            case "face": 
                iface=i;
                break;

                case "landup":
                ilandup=i;
                break;

                case "sealed":
                isealed=i;
                break;
        }

        }

        // An owner of -1 hides the face; otherwise owner 0 loads "player1_1@2x", owner 1 loads
        // "player2_1@2x", and so on.
        if (builddata.buOwner != -1)
        {
            ViewPlay.delegates.setSpriteImage(infoimg[iface].gameObject, ViewBase.loadAtlas("map_charicon_Atlas"), "player" + (builddata.buOwner + 1) + "_1@2x");
            infoimg[iface].transform.localScale = _v3(0.5f, 0.5f, 1);
            picH = infoimg[iface].height * infoimg[iface].transform.localScale.y;
            // The badges sit to the right of the face: half the scaled face width plus 15.
            pic2x = (infoimg[iface].width * infoimg[iface].transform.localScale.x) / 2 + 15;
        }
        else
        {
            infoimg[iface].gameObject.active = false;
        }
        infoimg[ilandup].gameObject.active = builddata.isHyping();

        infoimg[isealed].gameObject.active = builddata.isSealed();

        // Without a face, the landup height reserves room for the badges. With a face and landup
        // shown, picH2 lifts the sealed badge above landup so they don't overlap.
        if ((infoimg[ilandup].gameObject.active || infoimg[isealed].gameObject.active) && (!infoimg[iface].gameObject.active))
        {
            picH = infoimg[ilandup].height;
        }
        else if (infoimg[ilandup].gameObject.active)
        {
            picH2 += infoimg[ilandup].height;
        }

        // Defaults to a single space so the level placeholder in the final template still gets a
        // value for other building types.
        string leveldescript = " ";
        ArrayList strarray = null;

        switch (builddata.buBuildingId)
        {
            case (int)BUILD_ID.BUILD_PARK:
            case (int)BUILD_ID.BUILD_GAS_STATION:
                // Parks and gas stations show a level line only once they have at least one floor.
                if (builddata.buFloor > 0)
                {
                    leveldescript = "\n" + SYSTEM_MSG.msgType(27, 6 + builddata.buBuildingId);
                   
                }
                break;
            case (int)BUILD_ID.BUILD_DEVELOP:
                if ((builddata.buDevelopId != -1))
                {
                    // While a development is running, the card name and its round fill template
                    // 12/2; this text has no leading newline, unlike the other branches.
                    string carddevelop = SYSTEM_MSG.msgType(23, Constants._DEVELOP_CARD_[(int)builddata.buDevelopId]);
                    strarray = Game.arrayWithObjects(new object[] { carddevelop, builddata.buDevelopRound });
                    leveldescript = SYSTEM_MSG.msgType(12, 2, strarray);
                }
                else
                {
                    string leveldevelop = SYSTEM_MSG.msgType(27, 6 + builddata.buBuildingId);
                    strarray = Game.arrayWithObjects(new object[] { leveldevelop, builddata.buFloor }); 
                    leveldescript ="\n" +  SYSTEM_MSG.msgType(27, 6,strarray);
                    
                }
                break;

            case (int)BUILD_ID.BUILD_MALL:
            case (int)BUILD_ID.BUILD_HOTEL:
                string levelbuilding = SYSTEM_MSG.msgType(27, 6 + builddata.buBuildingId);
                strarray = Game.arrayWithObjects(new object[] { levelbuilding, builddata.buFloor });
                leveldescript ="\n" +  SYSTEM_MSG.msgType(27, 6,strarray);
               
                break;

        }


        // The four template arguments are the land name, the level line, and the total worth and
        // land fee with comma formatting.
        strarray = Game.arrayWithObjects(new object[] { SYSTEM_MSG.msgType(32,builddata.buLandId),leveldescript,
			Game.numberCommaFormat(builddata.getTotalWorth()), Game.numberCommaFormat(builddata.getLandFee())});


        exSpriteFont checkfontText = gameObject.GetComponentInChildren<exSpriteFont>();
        checkfontText.text = SYSTEM_MSG.msgType(12, 0, strarray);


        string[] array = checkfontText.text.Split(new char[] { '\n' });


        // Height is line count times font size, e.g. 3 lines at size 20 give 60.
        float _srllH = array.Length * checkfontText.fontInfo.size;
        float _srllW = 0;
        int lowLine = 0;

        foreach (string str in array)
        {
            lowLine = 0;
            char[] tokens = str.ToCharArray();
            foreach (char item in tokens)
            {
                // Printable ASCII characters count as half width, e.g. a 10-character line with 6
                // ASCII characters measures 10 - 3 = 7 units; integer division rounds odd counts
                // down.
                if (item >= 0x0020 && item < 0x007f)
                {
                    lowLine++;
                }
            }

            _srllW = Mathf.Max(str.Length - lowLine / 2, _srllW);
        }

        // Each width unit is taken as font size minus 5 pixels.
        _srllW = _srllW * (checkfontText.fontInfo.size - 5);

        // The border only grows; it never shrinks below the prefab's own width.
        btitle.width = Mathf.Max(btitle.width, _srllW);

        // 30 pixels of padding plus the picture row height.
        btitle.height = picH + _srllH + 10 + 10 + 10;

        // Text is centred 15 pixels above the border origin; the face and badges stack above the
        // text.
        checkfontText.transform.localPosition = _v3(0, 15 + _srllH / 2, checkfontText.transform.localPosition.z);

        infoimg[iface].transform.localPosition = _v3(0, 15 + _srllH + picH / 2, infoimg[iface].transform.localPosition.z);
        infoimg[ilandup].transform.localPosition = _v3(pic2x, 15 + _srllH + infoimg[ilandup].height / 2, infoimg[ilandup].transform.localPosition.z);
        // The sealed badge uses the landup sprite's height and z, offset upward by picH2.
        infoimg[isealed].transform.localPosition = _v3(pic2x, 15 + _srllH + infoimg[ilandup].height / 2 + picH2, infoimg[ilandup].transform.localPosition.z);


        // Type 1 tiles push the popup two map widths right instead of one.
        if (builddata.buType == 1)
        {
            gameObject.transform.localPosition = _v3(builddata.imgLand.transform.localPosition.x + ViewPlay.imgBG.mapsize.width * 2, builddata.imgLand.transform.localPosition.y, 0);
        }
        else
        {
            gameObject.transform.localPosition = _v3(builddata.imgLand.transform.localPosition.x + ViewPlay.imgBG.mapsize.width, builddata.imgLand.transform.localPosition.y, 0);
        }

        // Parenting to the map background keeps the popup in place when the map scrolls.
        ViewPlay.imgBG.imgBG.addChild(gameObject.GetComponent<exSpriteBorder>());
    }

    public static void expireViewInfo(string infoStr)
    {
        GameObject gameObject = (GameObject)Instantiate(ViewBase.loadPrefab("LandInfo"), new Vector3(0, 0, 0), Quaternion.identity);
        exSpriteBorder btitle = gameObject.GetComponent<exSpriteBorder>();
        exSprite[] infoimg = gameObject.GetComponentsInChildren<exSprite>();
        // Event popups are text only, so all three images are hidden.
        infoimg[0].gameObject.active = false;
        infoimg[1].gameObject.active = false;
        infoimg[2].gameObject.active = false;


        // Expected format is "x,y,...,type"; int.Parse throws if the first two fields or the last
        // field are not integers.
        string[] strListSub = infoStr.Split(new string[] { "," }, System.StringSplitOptions.None);

        CGPoint czPoint = CGPoint.CGPointMake(int.Parse(strListSub[0]), int.Parse(strListSub[1]));


        int etype = int.Parse(strListSub[strListSub.Length - 1]);

        // Every switch branch overwrites this starting value.
        float _ty = ViewPlay.imgBG.mapsize.height * 2;

        exSpriteFont checkfontText = gameObject.GetComponentInChildren<exSpriteFont>();

        // Types 41–45 use group 25 indices 0–4, 801–807 use group 26, and 810–820 use group 24.
        // Any other type uses group 25 at etype - 56, so 61 maps to index 5, right after the 41–45
        // block.
        switch (etype)
        {

            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
                _ty = ViewPlay.imgBG.mapsize.height;
                checkfontText.text = SYSTEM_MSG.msgType(25, etype - 41);
                break;
            case 801:
            case 802:
            case 803:
            case 804:
            case 805:
            case 806:
            case 807:
                _ty = 0;
                checkfontText.text = SYSTEM_MSG.msgType(26, etype - 801);
                break;
            case 810:
            case 811:
            case 812:
            case 813:
            case 814:
            case 815:
            case 816:
            case 817:
            case 818:
            case 819:                
            case 820:
                _ty = -ViewPlay.imgBG.mapsize.height / 2;
                checkfontText.text = SYSTEM_MSG.msgType(24, etype - 810);
                break;
            default:
                _ty = ViewPlay.imgBG.mapsize.height;
                checkfontText.text = SYSTEM_MSG.msgType(25,etype - 61 + 5);
                break;
        }
        string[] array = checkfontText.text.Split(new char[] { '\n' });


        float _srllH = array.Length * checkfontText.fontInfo.size;
        float _srllW = 0;
        int lowLine = 0;

        foreach (string str in array)
        {
            lowLine = 0;
            char[] tokens = str.ToCharArray();
            foreach (char item in tokens)
            {
                if (item >= 0x0020 && item < 0x007f)
                {
                    lowLine++;
                }
            }

            _srllW = Mathf.Max(str.Length - lowLine / 2, _srllW);
        }

        _srllW = _srllW * (checkfontText.fontInfo.size - 5);


        btitle.width = Mathf.Max(btitle.width, _srllW);


        // No picture row here, only the text plus padding.
        btitle.height = _srllH + 10 + 10 + 10;


        // Unlike expireView, the text is centred at half the border height.
        checkfontText.transform.localPosition = _v3(0, btitle.height / 2, checkfontText.transform.localPosition.z);

        Vector2 pos = ViewPlay.imgBG.getMapPosWithPoint(czPoint);

        // The popup sits one map width to the right of the point, shifted vertically by the
        // type-dependent _ty.
        gameObject.transform.localPosition = ViewPlay.delegates.vt3((pos.x + ViewPlay.imgBG.mapsize.width), pos.y + _ty, 0);

        ViewPlay.imgBG.imgBG.addChild(gameObject.GetComponent<exSpriteBorder>());





    }


    /// <summary>
    /// Runs through the Invoke scheduled in Start.
    /// </summary>
    public void exitView()
    {

        ViewPlay.imgBG.imgSelect.gameObject.active = false;

        // Clearing the static makes delegates() return null once the popup closes.
        _LandInfoView = null;

        // Destroys the first sprite and font components found among the children, then detaches
        // the border from the map background.
        DestroyObject(gameObject.GetComponentInChildren<exSprite>());
        DestroyObject(gameObject.GetComponentInChildren<exSpriteFont>());
        ViewPlay.imgBG.imgBG.removeChild(gameObject.GetComponent<exSpriteBorder>());




    }

}
