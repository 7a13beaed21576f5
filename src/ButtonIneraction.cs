using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Metoda, která se stará o chování tlačítek v menu
/// </summary>
public class ButtonIneraction : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Konstanta značící ne-červenou barvu GameObjectu
    /// </summary>
    public Color OrigButtonColor;

    /// <summary>
    /// Konstanta značící barvu Textu v ne-červeném stavu
    /// </summary>
    public Color OrigTextColor;

    /// <summary>
    /// Barva tlačítka načtená z hodnoty v Unity inspektoru, po převedení textu v proměnné do podoby vlastní barvy třídy.
    /// </summary>
    public Color ButtonColor = ButtonIneraction.ToColor("32FF00FF");

    /// <summary>
    /// Barva Textu načtená z hodnoty v Unity inspektoru, po převedení textu v proměnné do podoby vlastní barvy třídy.
    /// </summary>
    public Color TextColor = ButtonIneraction.ToColor("E4D948FF");

    /// <summary>
    /// Metoda spuštěna před framem
    /// </summary>
	public void Start () 
    {
        Text txt = GetComponentInChildren<Text>();
        // An all-zero OrigTextColor counts as unset and is taken from the Text; any other value is
        // pushed onto the Text. A Text child must exist.
        if (OrigTextColor.Equals(new Color(0, 0, 0, 0)))
        {
            OrigTextColor = txt.color;
        }
        else
        {
            txt.color = OrigTextColor;
        }
	}

    /// <summary>
    /// Metoda pro ovladač myšího najetí na Image objekt.
    /// </summary>
    /// <param name="ped">Myší data ovladače.</param>
    public void OnPointerEnter(PointerEventData ped)
    {
        Text txt = GetComponentInChildren<Text>();

        // TextColor applies while hovered, and OnPointerExit restores OrigTextColor.
        txt.color = this.TextColor;
    }

    /// <summary>
    /// Metoda pro ovladač myšího odjetí na Image objekt.
    /// </summary>
    /// <param name="ped">Myší data ovladače.</param>
    public void OnPointerExit(PointerEventData ped)
    {
        Text txt = GetComponentInChildren<Text>();

        txt.color = this.OrigTextColor;
    }

    /// <summary>
    /// Metoda pro převod z hex textové hodnoty do proměnné Color
    /// </summary>
    /// <param name="hexstring">Textově uložená hodnota barvy</param>
    /// <returns>Hodnota barvy, nebo Color.clear.</returns>
    public static Color ToColor(string hexstring) 
    {
        // Null gives Color.clear. One leading "#" and then one "0x" are stripped. Anything left
        // that is not 6 or 8 characters throws, and non-hex digits make Byte.Parse throw.
        // "E4D948FF" gives (228, 217, 72, 255).
        if (hexstring == null) return Color.clear;

        if (hexstring.StartsWith("#")) hexstring = hexstring.Substring(1); //Remove # if present
        if (hexstring.StartsWith("0x")) hexstring = hexstring.Substring(2); //Remove 0x if present

        if (hexstring.Length != 6 && hexstring.Length != 8)
            throw new Exception(String.Format(
                    "{0} is not a valid color string.", hexstring)); 

        byte r = System.Byte.Parse(hexstring.Substring(0, 2), 
            System.Globalization.NumberStyles.HexNumber);
        byte g = System.Byte.Parse(hexstring.Substring(2, 2), 
            System.Globalization.NumberStyles.HexNumber);
        byte b = System.Byte.Parse(hexstring.Substring(4, 2), 
            System.Globalization.NumberStyles.HexNumber);
        byte a;

        if (hexstring.Length == 8)
        {
            a = System.Byte.Parse(hexstring.Substring(6, 2), 
                System.Globalization.NumberStyles.HexNumber);
        }
        else
        {
            // Six digits mean alpha 255.
            a =  System.Byte.Parse("FF", 
                System.Globalization.NumberStyles.HexNumber);
        }

        Color32 color = new Color32(r, g, b, a);

        return (Color)color; 
    }
}
