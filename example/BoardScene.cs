/*
 * Builds the board scene as a tree of game objects through the SceneKit helpers, and is registered
 * by Host as scene 1. Build runs the steps in a fixed order. It registers the prefabs, adds the
 * manager objects, lays out the 99 locations on a grid and adds a sample road, crossroad and car.
 * It then builds the camera rig and lights, and finally the canvas. The canvas step needs the
 * event system and the camera movement behaviour made earlier. Prefabs come from Prefab(...) and
 * are either registered as resources or handed to behaviour fields.
 */
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Scene 1: the board, with the 99 locations, the camera rig, the lights, the map decoration,
    /// the game canvas and the prefabs that the scripts load.
    /// </summary>
    public static class BoardScene
    {
        /// <summary>
        /// Order matters. SeatPart takes the first five names, Tram to Ship, as seat ticket slots.
        /// Slip makes one card prefab for each of the seven names.
        /// </summary>
        public static readonly string[] TicketNames = { "Tram", "Bus", "Taxi", "Train", "Ship", "Chute", "Inkognito" };

        /// <summary>Where location N lies: world (x, 0, z), seen at screen (x, z).</summary>
        public static Vector3 LocationPosition(int number)
        {
            // Eleven locations per row, 110 apart on x from 90, with rows 70 apart on z from 80.
            // Number 12 gives (11 % 11, 11 / 11) = (0, 1), so it sits at (90, 0, 150). Number 99
            // gives (10, 8), so it sits at (1190, 0, 640). The grid therefore fits inside the 1280
            // by 720 screen that Host sets.
            return new Vector3(90 + (number - 1) % 11 * 110, 0, 80 + (number - 1) / 11 * 70);
        }

        public static void Build()
        {
            // Prefabs are registered before any scene object is added, so their resource paths
            // exist before any script added below could load them.
            RegisterPrefabs();
            Add<GameManager>(new GameObject("GameManager"));
            Add<DemoGameMapLevelManager>(new GameObject("LevelManager"));
            var eventSystem = Add<EventSystem>(new GameObject("EventSystem"));

            var map = new GameObject("Map");
            // Runs i from 1 through 99, naming the objects Location_1 to Location_99. Host.Tap
            // finds them under exactly these names.
            for (var i = 1; i < 100; i++)
            {
                var position = LocationPosition(i);
                var location = Object("Location_" + i, map.transform, position.x, 0, position.z);
                // Host.Board collects locations by this tag when it works out which location a
                // piece stands on.
                location.tag = "Location";
                Add<LocationBehaviour>(location);
                // A radius of 15 gives a diameter of 30. That is below the 70 between rows and the
                // 110 between columns, so neighbouring colliders never overlap.
                Add<SphereCollider>(location, c => c.radius = 15);
            }
            // Location_1 already exists here, because the loop above created it, so the find
            // succeeds.
            Add<ItemClicked>(GameObject.Find("Location_1"));
            Decoration(map.transform);

            // The rig's CameraMovementBehaviour is passed to Canvas, which hands it to MoveToClick
            // and to the pop-up menus handler.
            var rig = CameraRig();
            Lights();
            Canvas(eventSystem, rig);
        }

        private static void RegisterPrefabs()
        {
            // The two stone prefabs differ only in the flag, which picks the phantom or the player
            // component.
            Engine.RegisterResource("Prefabs/PlayerStone", Stone("PlayerStone", false));
            Engine.RegisterResource("Prefabs/PhantomStone", Stone("PhantomStone", true));
            // Each of the four street tiles is a grey object registered under Prefabs/DefaultMap/
            // with its own name.
            foreach (var tile in new[] { "StraightStreet", "StraightStreet_45", "turn_90", "turn_corner" })
            {
                var street = new GameObject(tile);
                Renderer(street, Color.gray);
                Engine.RegisterResource("Prefabs/DefaultMap/" + tile, Prefab(street));
            }
        }

        private static GameObject Stone(string name, bool phantom)
        {
            var stone = new GameObject(name);
            // Host.Board looks pieces up by this tag.
            stone.tag = "Player";
            if (phantom)
                Add<PhantomGameObject>(stone);
            else
                Add<PlayerGameObject>(stone);
            Add<NavMeshAgent>(stone);
            // The visible body is a child two units above the stone. Host.Board counts a piece as
            // shown while a MeshRenderer in its children is enabled.
            Renderer(Object("Body", stone.transform, 0, 2), Color.white);
            return Prefab(stone);
        }

        /// <summary>
        /// Adds one road from location 1 to location 2, one crossroad at location 12 and a moving
        /// red car, all under the map.
        /// </summary>
        private static void Decoration(Transform map)
        {
            var materials = LineMaterials();
            var from = LocationPosition(1);
            var to = LocationPosition(2);
            var road = Object("Road_1_2", map);
            var points = new GameObject[3];
            for (var i = 0; i < points.Length; i++)
            {
                // i / 2f gives 0, 0.5 and 1, so the points lie at the start, the middle and the
                // end. From (90, 0, 80) to (200, 0, 80) that is x = 90, 145 and 200.
                var p = from + (to - from) * (i / 2f);
                points[i] = Object("Point" + i, road.transform, p.x, 0, p.z);
            }
            Add<RoadBehaviour>(road, r =>
            {
                r.LineMaterials = materials;
                r.CylinderMesh = Cylinder;
                r.FirstSlotType = TransportMeaningEnum.Type3;
                r.FirstSlotPoints = points;
                // The unused second and third slots get empty arrays rather than null.
                r.SecondSlotPoints = new GameObject[0];
                r.ThirdSlotPoints = new GameObject[0];
            });

            // Location 12 lies at (90, 0, 150), so the crossroad sits on it.
            var cross = Object("Crossroad_12", map, LocationPosition(12).x, 0, LocationPosition(12).z);
            var slots = new GameObject[6];
            for (var i = 0; i < slots.Length; i++)
            {
                // Six slots along local x at -10, -6, -2, 2, 6 and 10, all at z 8, named Slot1 to
                // Slot6.
                slots[i] = Object("Slot" + (i + 1), cross.transform, -10 + 4 * i, 0, 8);
            }
            Add<CrossroadBehaviour>(cross, c =>
            {
                c.LineMaterials = materials;
                c.CylinderMesh = Cylinder;
                c.SlotPoints = slots;
                c.MainPoint = Object("MainPoint", cross.transform);
                // The slot values used here lie between 1 and 6, the range of the Slot1 to Slot6
                // names.
                c.TransportType1Slots = new[] { 1 };
                c.TransportType2Slots = new[] { 3, 4 };
                c.TransportType3Slots = new[] { 6 };
            });

            var car = Object("Car", map, 600, 1, 300);
            Renderer(car, Color.red);
            // The car starts at (600, 1, 300), one unit above the board plane.
            Add<MoveCarBehaviour>(car, m => { m.Length = 4; m.speed = 10; });
        }

        /// <summary>
        /// Both cameras hang 150 above a rig at (640, 0, 360), the middle of the 1280 by 720 board.
        /// They are turned 90 degrees on x so they look straight down. The main and secondary
        /// cameras go to the rotate behaviour, and the main camera and the axis go to the movement
        /// behaviour.
        /// </summary>
        private static CameraMovementBehaviour CameraRig()
        {
            var rig = new GameObject("CameraRig");
            rig.transform.position = new Vector3(640, 0, 360);
            var axis = Object("Axis", rig.transform);
            var main = Object("Main Camera", rig.transform, 0, 150);
            var secondary = Object("Secondary Camera", rig.transform, 0, 150);
            foreach (var camera in new[] { main, secondary })
            {
                // Both cameras carry the MainCamera tag. Host reads Camera.main and prints its
                // name and height.
                camera.tag = "MainCamera";
                camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
                Add<Camera>(camera);
                Add<PinchZoom>(camera);
            }
            Add<CameraRotateByGuiBehaviour>(rig, c => { c.CameraGameObject = main; c.SecondaryCameraGameObject = secondary; c.AxisGameObject = axis; });
            Add<FocusToPlayerOnTurnBehaviour>(rig);

            // The overview camera stands 500 above the same centre. It has no parent, so the rig's
            // movement does not carry it.
            var overview = Object("OverviewCamera", null, 640, 500, 360);
            // An orthographic size of 360 is half the 720 height, so the view covers z from 0 to
            // 720. The camera starts disabled.
            Add<Camera>(overview, c => { c.orthographic = true; c.orthographicSize = 360; c.enabled = false; });
            Add<TouchCamera>(overview);
            // The movement behaviour is added last and returned for Canvas.
            return Add<CameraMovementBehaviour>(rig, c => { c.CameraGameObject = main; c.AxisGameObject = axis; });
        }

        private static void Lights()
        {
            // The DayNight rig is tilted 90 degrees on x. Host.Board prints its x angle, whether
            // its Stars child is active, and the shadow strength of both lights.
            var rig = new GameObject("DayNight");
            rig.transform.rotation = Quaternion.Euler(90, 0, 0);
            var stars = Object("Stars", rig.transform);
            var skybox = Object("Skybox", null);
            Renderer(skybox, Color.white);
            Add<LightControl>(rig, l =>
            {
                // Sun and Moon are children of the rig, so they turn with it.
                l.PrimaryLight = Add<Light>(Object("Sun", rig.transform));
                l.SecondaryLight = Add<Light>(Object("Moon", rig.transform));
                l.Skybox = skybox.GetComponent<MeshRenderer>();
                l.Stars = stars;
            });
            // A separate light turning with speed 90 at (1000, 30, 600), outside the rig.
            var beacon = Object("Beacon", null, 1000, 30, 600);
            Add<Light>(beacon);
            Add<RotateLightBehaviour>(beacon, r => r.Speed = 90);
        }

        /// <summary>
        /// Builds the game canvas. Buttons are wired by method name to the handlers created before
        /// them. The menus handler's fields are filled only at the end, once the rules handler and
        /// the overlay prefabs exist.
        /// </summary>
        private static void Canvas(EventSystem eventSystem, CameraMovementBehaviour rig)
        {
            var canvas = FullScreen("GameCanvas");
            var menus = Add<GamePopUpMenusHandler>(canvas);
            Add<MoveToClick>(canvas, m => { m.EventSystemManager = eventSystem; m.MoveToButtonPrefab = MoveToButton(); m.CameraController = rig.transform; });
            Add<LocalizationBehaviour>(canvas);
            Add<Orientation>(canvas);

            var rules = Ui("RulesOverlay", canvas.transform, 0, 0, 900, 600);
            var rulesText = Label("RulesText", rules.transform, "", 0, 40);
            // The ScrollRect is added on the rules text object itself.
            Add<RulesBehavior>(rules, r => { r.Rules = rulesText; r.RulesFile = Resources.Load<TextAsset>("Rules"); r.ScrollRect = Add<ScrollRect>(rulesText.gameObject); });
            // The close button calls Collapse on this handler, and menus.RulesGameObject points to
            // the same handler.
            var rulesHandler = Add<PlayerGlobalHandler>(rules, p => p.Shrinking = true);
            Button("CloseRules", rules.transform, "menu.back", 0, -260, rulesHandler, "Collapse");

            // With the canvas centre at 0, (-560, 320) and (560, 320) put Menu and Quit 80 from
            // the sides and 40 from the top of the 1280 by 720 screen.
            Button("Menu", canvas.transform, "game.rules", -560, 320, menus, "InvokeMenu");
            Button("Quit", canvas.transform, "game.quit", 560, 320, menus, "InvokeExit");

            // The panel positions come from MenuScene.Seats, so the board seats sit where the menu
            // scene places them.
            var seats = Ui("Seats", canvas.transform, 0, 0, 1280, 720);
            for (var i = 0; i < MenuScene.Seats.Length; i++)
            {
                var position = MenuScene.Seats[i];
                var seat = Ui("SeatPanel" + i, seats.transform, position.x, position.y, 300, 80);
                // Seats below the centre keep 0 degrees and seats above turn 180. Seats on the
                // centre line turn 90 when right of it and 270 otherwise. A seat at (0, -300)
                // stays at 0, and one at (500, 0) turns 90.
                seat.transform.localRotation = Quaternion.Euler(0, 0, position.y < 0 ? 0 : position.y > 0 ? 180 : position.x > 0 ? 90 : 270);
                Add<PlayerExpandedMenuHandler>(seat, s =>
                {
                    s.GuiIndex = i;
                    // Each seat gets two parts built by SeatPart, one for the activated state and
                    // one for the deactivated state.
                    s.Activated = SeatPart("Activated", seat.transform);
                    s.Deactivated = SeatPart("Deactivated", seat.transform);
                });
            }

            Slip(canvas.transform);

            var skip = Ui("SkipTurn", canvas.transform, 0, -200, 200, 60);
            var skipGroup = Add<CanvasGroup>(skip);
            var skipButton = Button("Skip", skip.transform, "game.skip", 0, 0);
            var skipHandler = Add<SkipTurnHandler>(skip, s => { s.CanvasGroup = skipGroup; s.Button = skipButton.transform; s.Speed = 4; });
            // The listener is added after the handler exists, since it calls SkipMovement on that
            // handler.
            skipButton.onClick.AddPersistentListener(skipHandler, "SkipMovement");

            var tip = Ui("ToolTip", canvas.transform, 0, 200, 500, 200);
            var tipOverlay = Ui("ToolTipOverlay", tip.transform, 0, 0, 500, 200);
            // This CanvasGroup is shared by the tooltip and its PlayerGlobalHandler, so both fade
            // the same overlay.
            var tipGroup = Add<CanvasGroup>(tipOverlay);
            var tipHandler = Add<PlayerGlobalHandler>(tipOverlay, p => p.CanvasGroup = tipGroup);
            var toolTip = Add<ToolTip>(tip, t =>
            {
                t.InfoText = Label("Info", tipOverlay.transform, "game.tip_info", 0, 60);
                t.ContentText = Label("Content", tipOverlay.transform, "game.tip_content");
                t.ScrollRect = Add<ScrollRect>(t.ContentText.gameObject);
                t.CanvasGroup = tipGroup;
                t.Controller = tipHandler;
            });
            // CloseTip calls Deactivate on the tooltip.
            Button("CloseTip", tipOverlay.transform, "menu.back", 0, -60, toolTip, "Deactivate");

            menus.CameraControl = rig;
            menus.RulesGameObject = rulesHandler;
            // The quit overlay is given the menus handler so that its Cancel button can call
            // InvokeExit again.
            menus.QuitOverlayPrefab = QuitOverlay(menus);
            menus.PhantomTurnPrefab = PhantomOverlay();
            menus.PhantomWon = EndOverlay("PhantomWonOverlay", "game.phantom_won");
            menus.PhantomLost = EndOverlay("PhantomLostOverlay", "game.phantom_lost");
        }

        /// <summary>
        /// Returns the PlayerGlobalHandler of the part. Host.Board finds the PlayerMenuHandler and
        /// then the Tickets, PlayerBackground and per-ticket Text children by these names.
        /// </summary>
        private static PlayerGlobalHandler SeatPart(string name, Transform seat)
        {
            var part = Ui(name, seat, 0, 0, 300, 80);
            var info = Ui("Info", part.transform, 0, 0, 300, 80);
            Add<PlayerMenuHandler>(info);
            Picture("PlayerBackground", info.transform, Color.white, -120, 0);
            var tickets = Ui("Tickets", info.transform, 40, 0, 250, 40);
            // Five tickets at x = -100, -50, 0, 50 and 100, named after TicketNames[0] to
            // TicketNames[4].
            for (var t = 0; t < 5; t++)
            {
                var ticket = Picture(TicketNames[t], tickets.transform, Color.white, -100 + 50 * t, 0);
                Label("Text", ticket.transform, "");
            }
            return Add<PlayerGlobalHandler>(part);
        }

        private static void Slip(Transform canvas)
        {
            // The slip starts at x 500. Host reports the slip closed at x of 499 or more, open at
            // 301 or less, and part open in between.
            var slip = Ui("PhantomSlip", canvas, 500, 0, 250, 500);
            var panel = Ui("RoundsPanel", slip.transform, 0, 0, 204, 400);
            var grid = Ui("Grid", panel.transform, 0, 0, 50, 350);
            var cardPrefabs = new System.Collections.Generic.List<GameObject>();
            foreach (var name in TicketNames)
            {
                var card = Picture(name, null, Color.white);
                Label("Number", card.transform, "");
                // One card prefab for each ticket name, each with a Number label, collected for
                // the cell controller.
                cardPrefabs.Add(Prefab(card.gameObject));
            }
            var cell = Picture("Cell", null, Color.white);
            Label("Number", cell.transform, "");
            // Host marks a red cell with "*" and a black cell with "!" in its rounds line.
            Add<PhantomMovesCellController>(cell.gameObject, c => { c.CardPrefabs = cardPrefabs; c.AppearingColor = Color.red; c.LastColor = Color.black; });
            // Host reads the cells as the children of RoundsPanel/Grid.
            Add<PhantomTurnsController>(grid, t => t.CellPrefab = Prefab(cell.gameObject));

            Label("TillArrival", slip.transform, "", -100, 230);
            Label("Round", slip.transform, "", 100, 230);
            for (var i = 0; i < 6; i++)
            {
                // Six Previous slots at y = 180, 130, 80, 30, -20 and -70, each with an Image
                // child of size 30. Host reads Previous0 to Previous5 by name.
                Picture("Image", Picture("Previous" + i, slip.transform, Color.white, -100, 180 - 50 * i).transform, Color.white, 0, 0, 30);
            }
            var controller = Add<PhantomSlipController>(slip, s =>
            {
                // Host prints the name of each shown sprite.
                s.Bus = Sprite("Bus");
                s.Tram = Sprite("Tram");
                s.Taxi = Sprite("Taxi");
                s.Boat = Sprite("Boat");
                s.Train = Sprite("Train");
                s.Black = Sprite("Black");
            });
            var trigger = Add<EventTrigger>(slip);
            foreach (var entry in new[] { "PointerDown:Lock", "Drag:Move", "PointerUp:Unlock", "EndDrag:Retract" })
            {
                // Each entry is "event:method". Enum.Parse turns the first part into an
                // EventTriggerType, and the listener calls the method named in the second part on
                // the slip controller. Host.Drag raises these events in the same PointerDown,
                // Drag, PointerUp, EndDrag order.
                var parts = entry.Split(':');
                var e = new EventTrigger.Entry { eventID = (EventTriggerType)System.Enum.Parse(typeof(EventTriggerType), parts[0]) };
                e.callback.AddPersistentListener(controller, parts[1]);
                trigger.triggers.Add(e);
            }
        }

        private static Sprite Sprite(string name)
        {
            // Makes a sprite over a 1 by 1 texture that carries the given name, with its pivot at
            // the corner.
            return UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
        }

        private static GameObject MoveToButton()
        {
            var ticket = Picture("GUI_TicketButton", null, Color.white);
            Add<Button>(ticket.gameObject);
            Add<ButtonPopupAnimation>(ticket.gameObject);
            Label("Count", ticket.transform, "");
            var move = Ui("GUI_MoveToButton", null, 0, 0, 60, 60);
            // The ticket button prefab sits inside the move-to button prefab's generator.
            // MoveToClick receives the outer prefab.
            Add<TicketBtnGeneratorBehaviour>(move, t => t.PopUpButton = Prefab(ticket.gameObject));
            return Prefab(move);
        }

        private static GameObject PhantomOverlay()
        {
            var overlay = Ui("GUI_PhantomOverlay", null, 0, 0, 600, 400);
            Add<ScaleButton>(overlay);
            var behaviour = Add<PhantomsTurnOverlayBehaviour>(overlay);
            // A black background at 0.8 alpha, stretched to the canvas in both directions.
            var background = Picture("Background", overlay.transform, new Color(0, 0, 0, 0.8f), 0, 0, 600);
            Add<ScaleToCanvas>(background.gameObject, s => { s.Width = true; s.Height = true; });
            Label("Title", overlay.transform, "game.phantom_turn", 0, 60);
            Button("StartPhantomTurn", overlay.transform, "game.phantom_start", 0, -60, behaviour, "StartBtnAction");
            return Prefab(overlay);
        }

        private static GameObject QuitOverlay(GamePopUpMenusHandler menus)
        {
            var overlay = Ui("QuitOverlay", null, 0, 0, 400, 400);
            Add<ScaleButton>(overlay);
            var back = Add<ReturnBackMenu>(overlay);
            Label("Question", overlay.transform, "game.quit_question", 0, 100);
            // GoToScene is passed -1 here and 1 for Restart, while GoToMenu is passed 0.
            Button("QuitGame", overlay.transform, "game.quit_game", 0, 40, back, "GoToScene", -1);
            Button("ToMenu", overlay.transform, "game.to_menu", 0, -20, back, "GoToMenu", 0);
            Button("Restart", overlay.transform, "game.restart", 0, -80, back, "GoToScene", 1);
            Button("Cancel", overlay.transform, "menu.back", 0, -140, menus, "InvokeExit");
            return Prefab(overlay);
        }

        /// <summary>
        /// Used twice, for the phantom-won and phantom-lost overlays, which differ only in name and
        /// title key.
        /// </summary>
        private static GameObject EndOverlay(string name, string title)
        {
            var overlay = Ui(name, null, 0, 0, 400, 300);
            Add<ScaleButton>(overlay);
            var back = Add<ReturnBackMenu>(overlay);
            Label("Title", overlay.transform, title, 0, 60);
            Button("BackToMenu", overlay.transform, "game.to_menu", 0, -60, back, "GoToMenu", 0);
            return Prefab(overlay);
        }
    }
}
