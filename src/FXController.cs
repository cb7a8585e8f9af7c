/*
 * Spawns effects on the HUD by cloning template objects under each template's own parent.
 * Positions given in gameplay plate coordinates pass through GameplayToHUDPosition, which projects
 * them with the gameplay camera and converts them to HUD units centred on the screen, using the
 * sizes HUDScreenAspect publishes. Splashes, good-shot and hint effects are placed at that point
 * and activated. Shafts get start and end points instead, combos are pushed toward the screen
 * centre, and fly text starts at the centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXController : MonoBehaviour
{
    public Blink OriginalBlink;
    public OneShuft OriginalRedShuft;
    public OneShuft OriginalBlueShuft;
    public GameObject OriginalRedRingSplash;
    public GameObject OriginalBlueRingSplash;
    public GameObject OriginalHint;
    public GameObject OriginalGoodShot;
    public FlyText OriginalFlyText;
    public List<GameObject> CombosOriginal;
    
    public Blink CreateBlink(float x, float y)
    {
        // The clone sits under the template's parent with reset scale and rotation; the x and y
        // arguments do not affect where it goes.
        GameObject go = Instantiate(OriginalBlink.gameObject) as GameObject;
        go.transform.parent = OriginalBlink.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        Blink b = go.GetComponent<Blink>();

        b.Init();

        return b;
    }

    /// <summary>
    /// Clones share the template's parent and get unit scale; position and activation are left to
    /// the caller, and the clone keeps the template's active state.
    /// </summary>
    private GameObject InstantiateFX(GameObject original)
    {
        GameObject go = Instantiate(original) as GameObject;

        go.transform.parent = original.transform.parent;
        go.transform.localScale = Vector3.one;

        return go;
    }

    public void GameplayToHUDPosition( float gX, float gY, out float hudX, out float hudY) {
        Camera visualCamera = Gameplay.Instance.Visual.VisualCamera;

        // Gameplay Y becomes world Z, so the plate lies on the world XZ plane at height zero.
        Vector3 screenSpace = visualCamera.WorldToScreenPoint(new Vector3(gX, 0.0f, gY));

        // Screen fractions are shifted by 0.5 so the screen centre maps to 0; the right edge of a
        // 2275.56-wide HUD gives hudX ≈ 1137.8.
        hudX = HUDScreenAspect.HUDScreenWidth * (screenSpace.x / Screen.width - 0.5f);
        hudY = HUDScreenAspect.HUDScreenHeight * (screenSpace.y / Screen.height - 0.5f);
    }

    public void CreateRedShuft(float plateXFrom, float plateYFrom, float plateXTo, float plateYTo)
    {
        float hudXfrom, hudYfrom, hudXTo, hudYTo;

        GameplayToHUDPosition(plateXFrom, plateYFrom, out hudXfrom, out hudYfrom);
        GameplayToHUDPosition(plateXTo, plateYTo, out hudXTo, out hudYTo);

        // Nearly equal coordinates are snapped together, so a straight shaft stays exactly
        // horizontal or vertical after rounding to whole units.
        if (Mathf.Abs(hudXfrom - hudXTo) < 0.1f) { hudXfrom = hudXTo; }
        if (Mathf.Abs(hudYfrom - hudYTo) < 0.1f) { hudYfrom = hudYTo; }

        GameObject go = InstantiateFX(OriginalRedShuft.gameObject);
        OneShuft s = go.GetComponent<OneShuft>();

        // Init receives whole HUD units.
        s.Init(Mathf.RoundToInt(hudXfrom), Mathf.RoundToInt(hudYfrom), Mathf.RoundToInt(hudXTo), Mathf.RoundToInt(hudYTo));
    }

    public void CreateBlueShuft(float plateXFrom, float plateYFrom, float plateXTo, float plateYTo)
    {
        float hudXfrom, hudYfrom, hudXTo, hudYTo;

        GameplayToHUDPosition(plateXFrom, plateYFrom, out hudXfrom, out hudYfrom);
        GameplayToHUDPosition(plateXTo, plateYTo, out hudXTo, out hudYTo);

        if (Mathf.Abs(hudXfrom - hudXTo) < 0.1f) { hudXfrom = hudXTo; }
        if (Mathf.Abs(hudYfrom - hudYTo) < 0.1f) { hudYfrom = hudYTo; }

        GameObject go = InstantiateFX(OriginalBlueShuft.gameObject);
        OneShuft s = go.GetComponent<OneShuft>();

        s.Init(Mathf.RoundToInt(hudXfrom), Mathf.RoundToInt(hudYfrom), Mathf.RoundToInt(hudXTo), Mathf.RoundToInt(hudYTo));
    }


    public void CreateRedRingSplash(float plateX, float plateY)
    {
        float hudX, hudY;

        GameplayToHUDPosition(plateX, plateY, out hudX, out hudY); ;

        GameObject go = InstantiateFX(OriginalRedRingSplash);
        go.transform.localPosition = new Vector3(hudX, hudY, 0.0f);

        // The clone becomes visible only here, after it has been positioned.
        go.SetActive(true);

        
    }

    public void CreateBlueRingSplash(float plateX, float plateY)
    {
        float hudX, hudY;

        GameplayToHUDPosition(plateX, plateY, out hudX, out hudY); ;

        GameObject go = InstantiateFX(OriginalBlueRingSplash);
        go.transform.localPosition = new Vector3(hudX, hudY, 0.0f);

        go.SetActive(true);


    }

    public void CreateComboEffect(float plateX, float plateY, int comboNum)
    {
        // After this decrement the template index is comboNum − 1, so combo 3 uses the second
        // template, and any value of Count + 1 or more uses the last.
        comboNum--;

        float x, y;

        GameplayToHUDPosition(plateX, plateY, out x, out y);

        if (comboNum > CombosOriginal.Count)
        {
            comboNum = CombosOriginal.Count;
        }

        GameObject go = InstantiateFX(CombosOriginal[comboNum - 1]);

        // Negating the position points toward the screen centre; only the signs are kept, and they
        // choose fixed offsets.
        Vector2 localShift = new Vector2(-x, -y);

        // In landscape a point right of centre moves 600 left and one above centre moves 250 down,
        // and so on; a coordinate of exactly zero counts as non-negative and shifts the positive
        // way.
        if ( Screen.width > Screen.height ) {
            if ( localShift.x < 0.0f ) {
                localShift.x = -600.0f;
            } else {
                localShift.x = 600.0f;
            }
            if ( localShift.y < 0.0f ) {
                localShift.y = -250.0f;
            } else {
                localShift.y = 250.0f;
            }

        } else {
            //красота требует жертв
            if ( localShift.x < 0.0f ) {
                // In portrait a point right of centre moves 200 left, one left of centre moves 250
                // right, and vertical moves are 600.
                localShift.x = -200.0f;
            } else {
                localShift.x = 250.0f;
            }
            if ( localShift.y < 0.0f ) {
                localShift.y = -600.0f;
            } else {
                localShift.y = 600.0f;
            }
        }

        x += localShift.x;
        y += localShift.y;

        go.transform.localPosition = new Vector3(x, y, 0.0f);

        go.SetActive(true);
    }

    public void CreateGoodShotEffect(float plateX, float plateY)
    {
        float hudX, hudY;

        GameplayToHUDPosition(plateX, plateY, out hudX, out hudY); ;

        GameObject go = InstantiateFX(OriginalGoodShot);
        go.transform.localPosition = new Vector3(hudX, hudY, 0.0f);

        go.SetActive(true);
    }

    public void CreateHint( float plateX, float plateY )
    {
        float hudX, hudY;

        GameplayToHUDPosition(plateX, plateY, out hudX, out hudY); ;

        GameObject go = InstantiateFX(OriginalHint);
        go.transform.localPosition = new Vector3(hudX, hudY, 0.0f);

        go.SetActive(true);
    }

    public void CreateFlyText(Color color, string text, float sizeMuller )
    {
        GameObject go = InstantiateFX(OriginalFlyText.gameObject);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // Fly text always starts at the HUD centre, and its Init activates it.
        go.GetComponent<FlyText>().Init(color, text, sizeMuller);
    }

}
