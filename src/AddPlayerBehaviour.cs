using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CatchThePhantom.Core.Game;
using UnityEngine.UI;

/// <summary>
/// Skript, který odpovídá za chování a základní funkcionalitu přidání hráče
/// Zpracování kliknutí na volbu znaku, vyjmutí ze hry, atd.
/// </summary>
public class AddPlayerBehaviour : MonoBehaviour
{
    /// <summary>
    /// Odkaz na aktivní stav přidání subjektu ve hře.
    /// </summary>
    private PlayerGlobalHandler _active;
    
    /// <summary>
    /// Odkaz na neaktivní stav přidání subjektu ve hře.
    /// </summary>
    private PlayerGlobalHandler _inactive;
    
    /// <summary>
    /// Pole odkazů na všechny instance AddPlayerBehaviour odpovídající sousedním showí v rámci UI
    /// </summary>
    public List<AddPlayerBehaviour> Neigbours = new List<AddPlayerBehaviour>();

    /// <summary>
    /// Počet zmáčknutí aktivních polí mezi kterými oscilujeme - jako indikace k zastavení akce
    /// </summary>
    public int ActiveNeigbours = 0;
    
    /// <summary>
    /// Index pole v UI, odpovídá indexu ve hře.
    /// </summary>
    public int GuiIndex;

    /// <summary>
    /// Odkaz na GameObject s kruhem, podle čeho se mění typ pionka.
    /// </summary>
    public Image Image;

    /// <summary>
    /// Odkaz na text, která obsahuje ve hře jméno subjektu.
    /// </summary>
    public Text Text;

    /// <summary>
    /// Metoda, která je volána před spuštěním prvního framu.
    /// </summary>
	void Awake ()
	{
        // získej odkaz na objekty potomky PlayerGlobalHandlera 
	    _active = transform.FindChild("Active").gameObject.GetComponent<PlayerGlobalHandler>();
	    // Both children must exist under these names and carry a PlayerGlobalHandler; a missing
	    // child throws here.
	    _inactive = transform.FindChild("Inactive").gameObject.GetComponent<PlayerGlobalHandler>();

        // pokud nemám inicializovaný obrázek a text, tak je získej z aktivního subjektu
	    if (Image == null || Text == null)
	    {
	        // Inspector values are kept only when both Image and Text are set. If either is
	        // missing, both are taken from Active/Player.
	        var player = transform.FindChild("Active").FindChild("Player");

	        Image = player.gameObject.GetComponent<Image>();
	        Text = player.FindChild("Text").gameObject.GetComponent<Text>();
	    }
	}
    
    /// <summary>
    /// Metoda, která je volána před spuštěním prvního framu.
    /// </summary>
    void Start()
    {
        GameState gameState = GameState.Instance;
        // This runs after every Awake, so _active and _inactive are assigned. A null player leaves
        // only the active part collapsed; the inactive part is not touched.
        PlayingPlayers.Player playerData = gameState.PlayingPlayers.GetPlayer(GuiIndex);

        // pokud není definováno, že daný subjekt hraje, tak se toto UI nemá chovat jako aktivní.
	    if (playerData == null)
	    {
	        _active.Collapse();
	    }
	    else
	    {
            Activate();
	    }
    }

    /// <summary>
    /// Metoda, která je volána každý jeden frame.
    /// </summary>
	void Update ()
	{
    }

    /// <summary>
    /// Metoda, která aktivuje nastavení togo tlačítka se správně nastaveným typem pionka a jménem.
    /// </summary>
    public void Activate()
    {
        // Each neighbour counts how many active buttons hold it disabled. E.g. a neighbour between
        // two active buttons reaches 2. It is re-enabled only after both deactivate and the count
        // returns to 0.
        foreach (var neigbour in Neigbours)
        {
            //Neigbours se mohl stát nevalidní reference na AddPlayerBeh, takže kontrola, jinak hází nullpointr
            if (neigbour == null) continue;
            
            //inkrementuj ActiveNeigbours hodnotu - detekuje cyklus
            neigbour.ActiveNeigbours++;
            neigbour.Disable();
        }

        _active.Expand();
        _inactive.Collapse();

        // Adds a player for GuiIndex to GameState if none exists yet.
        GetColorAndIndex();
    }

    /// <summary>
    /// Metoda, která deaktivuje nastavení toto tlačítka. GUI se mění na neaktivní tlačítko a jméno je uloženo
    /// v perzistentní paměti tak, aby bylo v procesu změny scény nenávratně ztraceno.
    /// </summary>
    public void Deactivate()
    {
        foreach (var neigbour in Neigbours)
        {
            //Neigbours se mohl stát nevalidní reference na AddPlayerBeh, takže kontrola, jinak hází nullpointr
            if (neigbour == null) continue;

            //odinkrementuj, vypnout při 0
            neigbour.ActiveNeigbours--;
            // <= also covers counts pushed below zero by a Deactivate without a matching Activate.
            if (neigbour.ActiveNeigbours <= 0)
            {
                neigbour.Enable();
            }
        }

        _active.Collapse();
        _inactive.Expand();

        ReleaseColorAndIndex();
    }

    /// <summary>
    /// Metoda, která zmenší oba dva GameObjecty. Aktivní i neaktivní stav. Používá se při 
    /// vytažení tlačítka ze hry na vrchol (typicky "kolapsu DynamicMenuButtonu").
    /// </summary>
    public void Disable()
    {
        _active.Collapse();
        _inactive.Collapse();
    }

    /// <summary>
    /// Metoda, která zmenší aktivní stav tlačítka. Používá se při smršťování DynamicMenuButtonu.
    /// </summary>
    public void Enable()
    {
        _active.Collapse();
        _inactive.Expand();
    }

    /// <summary>
    /// Metoda načte data z evidence hráče stavu hry GameState k danému indexu tlačítka této instance,
    /// případně určí pro tento index další jméno a typ pionka a inicializuje eviduje v GameState.
    /// </summary>
    public void GetColorAndIndex()
    {
        GameState gameState = GameState.Instance;
        var data = gameState.PlayingPlayers.GetPlayer(GuiIndex) ??
                   gameState.PlayingPlayers.AddPlayer(GuiIndex);

        // A player with no colour keeps the current image colour and label.
        if (data.Color == null) return;

        //parsování barvy z playerData.Color
        Color color = Color.white;
        ColorUtility.TryParseHtmlString(data.Color, out color);

        this.Image.color = color;
        this.Text.text = "Player " + data.Index;
    }

    /// <summary>
    /// Metoda, která prohodí barvu aktuálního poskakujícího pionka daného indexu v GameState evidenci hráčů.
    /// <remarks>Metoda je spouštěná při onClick v inspektoru při opětovném zmáčknutí pionka.</remarks>
    /// </summary>
    public void ChangeColor()
    {
        GameState gameState = GameState.Instance;

        // A null colour code leaves the image as it is.
        string playerColorCode = gameState.PlayingPlayers.SwapColor(GuiIndex);

        if (playerColorCode == null) return;

        //parsování barvy z playerColorCode
        Color color = Color.white;
        ColorUtility.TryParseHtmlString(playerColorCode, out color);

        this.Image.color = color;
    }

    /// <summary>
    /// Metoda, která uvolní zabraný index z herní evidence stavu hráčů a uvolní ho pro opětovnou možnou alokaci (změnu částí)
    /// v kontextu toho tlačítka.
    /// </summary>
    public void ReleaseColorAndIndex()
    {
        GameState gameState = GameState.Instance;

        gameState.PlayingPlayers.ReleasePlayer(GuiIndex);
    }

    /// <summary>
    /// Metoda deprecated ve fazi 2, která sloužila k převodu zadaných hex-hodnot z textového pole v inspektoru
    /// v novém kontextu už nefunkčně stará o převod pomocí nativní metody.
    /// </summary>
    [Obsolete("Nahradit za nativnu Unity metodu: ColorUtility.TryParseHtmlString(). Viz. http://docs.unity3d.com/ScriptReference/ColorUtility.TryParseHtmlString.html")]
    public static Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte a = 255;
        // Every "0x" and "#" is removed, after which at least six hex digits must remain or
        // Substring throws. Eight digits add alpha; otherwise alpha is 255. "#FF8000" gives (255,
        // 128, 0, 255).
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }

        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Metoda k otočení textu a šipky nezávisle vůči sobě.
    /// </summary>
    /// <param name="degree">Daný úhel otoční.</param>
    public void RotateToAngle(float degree)
    {
        Quaternion rot = Quaternion.Euler(0, 0, degree);
        transform.FindChild("Inactive").FindChild("Image").localRotation = rot;

        // The text turns only when the angle is within 1° of ±180, e.g. 179.5 or -180. At other
        // angles it keeps whatever rotation it had before.
        if (Mathf.Abs(Mathf.Abs(degree) - 180) < 1.0f)
        {
            var player = transform.FindChild("Active").FindChild("Player");
            player.FindChild("Text").localRotation = rot;
        }
    }
}
