/*
 * Builds the menu scene from code. Build creates a root object that carries the MenuHandler, plus
 * an EventSystem, then fills handler.Canvases with the main canvas and then the new-game canvas,
 * so they sit at index 0 and index 1. Each canvas builder returns its tree through Prefab, which
 * takes the tree out of the scene as an asset. Clicks are wired as persistent listeners that name
 * the target method as a string, so each name must match a method on its target. Several parts
 * pass one object to another: the handler, each canvas's CanvasSmoothArrivalBehavior, and the
 * buttons' CanvasGroup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Scene 0: the menu, a MenuHandler switching between the main canvas and the new-game canvas.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// Seat indices of the table, as the board's seat panels have them; seats on the same side
        /// are neighbours.
        /// </summary>
        public static readonly Vector2[] Seats =
        {
            new Vector2(-300, -300), new Vector2(300, -300), new Vector2(560, 0),
            new Vector2(300, 300), new Vector2(-300, 300), new Vector2(-560, 0)
        };

        public static void Build()
        {
            var menu = new GameObject("MenuHandler");
            // The handler is kept because both canvas builders wire buttons to it.
            var handler = Add<MenuHandler>(menu);
            Add<MainMenuManager>(menu);
            Add<EventSystem>(new GameObject("EventSystem"));
            // The order of these two adds sets the canvas indices. New Game's CanvasIndex = 1 and
            // the Back button's argument 0 both depend on it.
            handler.Canvases.Add(MainCanvas(handler));
            handler.Canvases.Add(NewGameCanvas(handler));
        }

        private static GameObject Canvas(string name, out CanvasSmoothArrivalBehavior arrival)
        {
            var canvas = FullScreen(name);
            var group = Add<CanvasGroup>(canvas);
            // The arrival behaviour is handed back through the out parameter. The main canvas
            // gives it to the New Game button's ReloadPlayersPosition, and the new-game canvas's
            // Back button calls it.
            arrival = Add<CanvasSmoothArrivalBehavior>(canvas, c => { c.CanvasGroup = group; c.Speed = 2f; });
            Add<LocalizationBehaviour>(canvas);
            // The frame is a 600-pixel square that scales with DPI. The 1256-pixel background
            // below is scaled to the canvas on both axes, keeping its aspect.
            Add<ScaleToDpi>(Picture("Frame", canvas.transform, new Color(0.2f, 0.2f, 0.3f), 0, 0, 600).gameObject);
            var background = Picture("Background", canvas.transform, new Color(0.1f, 0.1f, 0.2f), 0, 0, 1256);
            Add<ScaleToCanvas>(background.gameObject, s => { s.Width = true; s.Height = true; s.Aspect = true; });
            return canvas;
        }

        private static GameObject MainCanvas(MenuHandler handler)
        {
            CanvasSmoothArrivalBehavior arrival;
            var canvas = Canvas("MainCanvas", out arrival);
            Label("Title", canvas.transform, "menu.title", 0, 250);
            var buttons = Ui("Buttons", canvas.transform, 0, 0, 300, 400);
            // This group belongs to the Buttons container. It is the CanvasGroup that the
            // LoadingBehavior receives, so it must exist before that behaviour is added.
            var group = Add<CanvasGroup>(buttons);

            var newGame = Button("NewGame", buttons.transform, "menu.new_game", 0, 120);
            var reload = Add<ReloadPlayersPosition>(newGame.gameObject, r => { r.SmoothArrival = arrival; r.CanvasIndex = 1; });
            newGame.onClick.AddPersistentListener(reload, "Reload");

            var loading = Ui("Loading", canvas.transform, 0, -250, 60, 60);
            var icon = Picture("Icon", loading.transform, Color.white);
            var loadingBehavior = Add<LoadingBehavior>(loading, l => { l.CanvasGroup = group; l.ToRotate = icon.transform; l.Angle = 90; });
            // The Continue button's own SetLoading(true) listener is added inside Button.
            // handler.LoadGame(true) is added after it, so it comes second in the listener list.
            var next = Button("Continue", buttons.transform, "menu.continue", 0, 60, loadingBehavior, "SetLoading", true);
            next.onClick.AddPersistentListener(handler, "LoadGame", true);
            Add<EnableContinueBehaviour>(canvas, e => e.button = next);

            var rules = Button("Rules", buttons.transform, "menu.rules", 0, 0);
            // RulesOverlay runs inside this set-up, so the rules overlay asset is built when the
            // initializer is added and is stored as its Prefab.
            var initializer = Add<PrefabInitializer>(rules.gameObject, p => p.Prefab = RulesOverlay());
            rules.onClick.AddPersistentListener(initializer, "InstantiatePrefab");

            var credits = Ui("CreditsOverlay", canvas.transform, 0, 0, 600, 300);
            Label("CreditsText", credits.transform, "menu.credits_text");
            Button("CloseCredits", credits.transform, "menu.back", 0, -100, handler, "ActivateObject", credits, false);
            // The overlay is hidden only after its children are built. Credits calls
            // ActivateObject with (credits, true), and CloseCredits passes (credits, false).
            credits.SetActive(false);
            Button("Credits", buttons.transform, "menu.credits", 0, -60, handler, "ActivateObject", credits, true);

            Button("Quit", buttons.transform, "menu.quit", 0, -120, handler, "Exit");
            // This must run after every button under Buttons exists. It covers New Game, Continue,
            // Rules, Credits and Quit, but not CloseCredits, whose parent is the credits overlay.
            foreach (var button in buttons.GetComponentsInChildren<Button>())
            {
                Add<ButtonIneraction>(button.gameObject, b => b.OrigTextColor = Color.white);
            }
            return Prefab(canvas);
        }

        /// <summary>The rules overlay that the menu's Rules button adds.</summary>
        private static GameObject RulesOverlay()
        {
            var overlay = Ui("RulesOverlay", null, 0, 0, 900, 600);
            Add<ScaleButton>(overlay);
            var back = Add<ReturnBackMenu>(overlay);
            var text = Label("RulesText", overlay.transform, "", 0, 40);
            var scroll = Add<ScrollRect>(text.gameObject, s => s.verticalNormalizedPosition = 0.3f);
            var tutorial = Button("Tutorial", overlay.transform, "menu.tutorial", -100, -300);
            Add<RulesBehavior>(overlay, r => { r.Rules = text; r.RulesFile = Resources.Load<TextAsset>("Rules"); r.ScrollRect = scroll; r.TutorialButton = tutorial.gameObject; });
            // GetComponent finds the RulesBehavior that was added on the line above, so Tutorial
            // calls ResetTutorial on that instance.
            tutorial.onClick.AddPersistentListener(overlay.GetComponent<RulesBehavior>(), "ResetTutorial");
            Button("CloseRules", overlay.transform, "menu.back", 100, -300, back, "Cancel");
            return Prefab(overlay);
        }

        private static GameObject NewGameCanvas(MenuHandler handler)
        {
            CanvasSmoothArrivalBehavior arrival;
            var canvas = Canvas("NewGameCanvas", out arrival);
            Add<NewGameController>(canvas);
            Add<Orientation>(canvas);
            var save = Add<SaveProxy>(canvas);

            // The behaviours are kept by index so the second loop can link each seat to its
            // neighbours.
            var seats = new AddPlayerBehaviour[Seats.Length];
            for (var i = 0; i < Seats.Length; i++)
            {
                var seat = Ui("Seat" + i, canvas.transform, Seats[i].x, Seats[i].y, 200, 80);
                var active = Ui("Active", seat.transform);
                Add<PlayerGlobalHandler>(active);
                var inactive = Ui("Inactive", seat.transform);
                Add<PlayerGlobalHandler>(inactive);
                // The set-up runs at once inside Add, so GuiIndex gets the current i (0 to 5)
                // before the loop moves on.
                seats[i] = Add<AddPlayerBehaviour>(seat, s => s.GuiIndex = i);
                Button("Player", active.transform, "", 0, 0, seats[i], "ChangeColor");
                Button("Remove", active.transform, "X", 90, 0, seats[i], "Deactivate");
                Add<Image>(inactive);
                // The Inactive child gets its own Image and Button, whose click calls Activate on
                // the same seat's AddPlayerBehaviour.
                Add<Button>(inactive).onClick.AddPersistentListener(seats[i], "Activate");
                Picture("Image", inactive.transform, Color.gray, 0, 0, 30);
            }
            for (var i = 0; i < Seats.Length; i++)
            {
                foreach (var j in new[] { i - 1, i + 1 })
                {
                    // A seat is linked to the seats just before and after it when they share a y
                    // other than 0. With Seats, 0 and 1 (y = -300) link to each other, as do 3 and
                    // 4 (y = 300). Seat 2 and seat 5 are at y = 0 and get no neighbours. Seats 1
                    // and 2 differ in y, so they are not linked.
                    if (j >= 0 && j < Seats.Length && Seats[j].y == Seats[i].y && Seats[i].y != 0)
                    {
                        seats[i].Neigbours.Add(seats[j]);
                    }
                }
            }

            var phantom = Button("PhantomToggle", canvas.transform, "menu.phantom", 0, 60);
            var swap = Add<SwapPhantom>(phantom.gameObject);
            phantom.onClick.AddPersistentListener(swap, "SwapSelected");
            // The button's image is replaced by a 32-pixel round sprite, transparent in its
            // corners.
            phantom.GetComponent<Image>().sprite = RoundSprite("PhantomRound");
            Add<RaycastMask>(phantom.gameObject);

            var amounts = Ui("TicketAmount", canvas.transform, 0, 0, 400, 40);
            var cards = Add<PhantomCardsController>(amounts, c => { c.SelectedColor = Color.green; c.NormalColor = Color.white; });
            // Lot, Normal and Few call Swap with 3, 2 and 1. The controller keeps each button's
            // Image, presumably to recolour them, with SelectedColor green and NormalColor white.
            cards.Lot = Button("Lot", amounts.transform, "menu.lot", -130, 0, cards, "Swap", 3).GetComponent<Image>();
            cards.Normal = Button("Normal", amounts.transform, "menu.normal", 0, 0, cards, "Swap", 2).GetComponent<Image>();
            cards.Few = Button("Few", amounts.transform, "menu.few", 130, 0, cards, "Swap", 1).GetComponent<Image>();

            var start = Button("Start", canvas.transform, "menu.start", 0, -80, save, "SaveSettings");
            // Start first calls SaveSettings on the SaveProxy and then handler.NewGame(false), in
            // the order the listeners are added.
            start.onClick.AddPersistentListener(handler, "NewGame", false);
            // This label sits at Start's own position (0, -80). EnableStart is given both objects.
            var waiting = Label("StartDisabled", canvas.transform, "menu.start_disabled", 0, -80);
            Add<EnableStart>(canvas, e => { e.Enabled = start.gameObject; e.Disabled = waiting.gameObject; });
            // The argument 0 is the main canvas's index in handler.Canvases.
            Button("Back", canvas.transform, "menu.back", 0, -160, arrival, "SwapCanvasSmoothly", 0);
            return Prefab(canvas);
        }
    }
}
