/*
 * Builds the map and its actors when the scene starts. It binds each "Location"-tagged object to
 * the map site whose number matches the object's Number. Then it either restores a saved game
 * through LoadGame or sets up a new game. In a new game, phantom actors come first, then one
 * detective per configured player. Each actor gets a piece instantiated from a Resources prefab,
 * and each detective also gets a row in the expanded player menu. Both paths end in
 * SetPlayerObjectPositionToSite, which places every piece on the location of its actor's current
 * site. Save-file event handling is switched on at Start and off again in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using static CatchThePhantom.Core.Game.PlayingPlayers;
using CatchThePhantom.Core.Maps;
using CatchThePhantom.Core.Maps.MapStructures;
using UnityEngine;

public class DemoGameMapLevelManager : MonoBehaviour
{
    private void Start()
    {
        var mapStructure = new DefaultMapStructure();

        // The shared cards factory learns the structure's transport types before any map or actor
        // is built.
        CardsFactory.Instance.InitTransportTypes(mapStructure.AllTransportTypes);

        var map = new GameMap();
        // AllSites is looked up by integer number below, so each scene location is matched to a
        // site by that key.
        map.InitSites(mapStructure.AllSites);

        //inicializujem jednotlive miesta na mape

        var locationObjects = GameObject.FindGameObjectsWithTag("Location");

        // Objects carrying the tag but no LocationBehaviour are skipped.
        foreach (var locatinoObject in locationObjects)
        {
            var action =
                locatinoObject.GetComponent<LocationBehaviour>();

            if (action != null)
            {
                var number = 0;
                // If Number does not parse as an integer, TryParse sets number to 0, so that
                // object is looked up as site 0.
                int.TryParse(action.Number, out number);

                Site searchedLocation = null;
                // When no site has that number, searchedLocation stays null;
                // SetPlayerObjectPositionToSite later leaves out locations with a null Site.
                map.AllSites.TryGetValue(number, out searchedLocation);

                action.Site = searchedLocation;
            }
        }

        // Pairs with the call in OnDestroy, so the save-file handlers are registered only while
        // this manager exists.
        SaveFileManager.ManageEventsHandler(true);
        // A non-null saved state takes the LoadGame path and skips all of the new-game setup
        // below.
        var loadedState = SaveFileManager.LoadGameState();

        if (loadedState != null)
        {
            LoadGame(loadedState);
            return;
        }


        //init hracov

        var playingActors = new List<Actor>();
        var game = GameState.Instance;

        //particular stone object
        var playerStonPrefab = Resources.Load<GameObject>("Prefabs/PlayerStone");
        var phanStonPrefab = Resources.Load<GameObject>("Prefabs/PhantomStone");

        // Both prefabs are checked before any actor is created; a missing one throws and stops
        // Start.
        if (phanStonPrefab == null)
            throw new InvalidOperationException(
                "PhantomStonePrefab atribut je NULL! Nezabudlo sa pridat do Assets/Resources adresara?");
        if (playerStonPrefab == null)
            throw new InvalidOperationException(
                "PlayerStonePrefab atribut je NULL! Nezabudlo sa pridat do Assets/Resources adresara?");

        // With no phantom configured, a default setup is used: one phantom and two detective
        // players at menu positions 1 and 4.
        if (game.PlayingPlayers.PhantomCount == 0)
        {
            game.PlayingPlayers.PhantomCount = 1;
            game.PlayingPlayers.PlayersInGame.Add(new Player {Color = "#FF0000", GuiPosition = 1, Index = 1});
            game.PlayingPlayers.PlayersInGame.Add(new Player {Color = "#00FF00", GuiPosition = 4, Index = 2});
        }


        // 1. Najprv phantom (pred detektivmi ..., inak sa to pocita)

        for (int i = 0; i < game.PlayingPlayers.PhantomCount; i++)
        {
            // Phantoms go into playingActors before any detective, and GameState.Init receives the
            // list in that order. Names are numbered from zero, e.g. "Fantom 0".
            var phantom = new Phantom
            {
                Name = "Fantom " + i,
                Color = "#111111"
            };

            playingActors.Add(phantom);

            var playerStone = GameObject.Instantiate(phanStonPrefab);
            playerStone.name = "Phantom" + i;
            Debug.Log("Po instnaciacii prefabu figurky ma TAG = " + playerStone.tag);
            // Actor is assigned right after Instantiate, before the piece's own Start runs, so
            // that Start can take its color from the actor.
            var comp = playerStone.GetComponent<PlayerGameObject>();
            comp.Actor = phantom;
        }


        //2. Neskor detektivi

        foreach (var playingPlayer in game.PlayingPlayers.PlayersInGame)
        {
            // The name comes from the configured Index, e.g. Index 2 gives "Player 2", and the
            // color from the player's setting.
            var player = new Detective
            {
                Name = "Player " + playingPlayer.Index,
                Color = playingPlayer.Color
            };

            playingActors.Add(player);

            // A null slot means this GUI position has no menu row; the detective still gets a
            // piece.
            var slipPosition = PlayerExpandedMenuHandler.GetActorSlip(playingPlayer.GuiPosition);
            if (slipPosition != null)
            {
                slipPosition.Actor = player; //nastavujem do riadku hraca v informacnom menu
            }

            var playerStone = GameObject.Instantiate(playerStonPrefab);
            playerStone.name = "Player" + playingPlayer.Index;
            Debug.Log("Po instnaciacii prefabu figurky ma TAG = " + playerStone.tag);

            var comp = playerStone.GetComponent<PlayerGameObject>();
            comp.Actor = player;
        }


        //a zvysny rules a gamestate

        var rules = new StandartRules();

        // Positions can only be set after this call, because the current site of each actor is
        // read from GameState.
        GameState.Instance.Init(map, rules, playingActors);

        SetPlayerObjectPositionToSite();
    }

    private void OnDestroy()
    {
        // Undoes the registration made in Start.
        SaveFileManager.ManageEventsHandler(false);
    }

    private void LoadGame(GameState state)
    {
        var game = GameState.Instance;
        // The pieces below are built from game.Actors of the restored state, so Init must come
        // first.
        game.Init(state);

        //paste najprv phantoma a potom do slotov jednotlivych detektivov

        var playerStonPrefab = Resources.Load<GameObject>("Prefabs/PlayerStone");
        var phanStonPrefab = Resources.Load<GameObject>("Prefabs/PhantomStone");

        if (phanStonPrefab == null)
            throw new InvalidOperationException(
                "PhantomStonePrefab atribut je NULL! Nezabudlo sa pridat do Assets/Resources adresara?");
        if (playerStonPrefab == null)
            throw new InvalidOperationException(
                "PlayerStonePrefab atribut je NULL! Nezabudlo sa pridat do Assets/Resources adresara?");

        // Each restored phantom's piece is named after the actor itself.
        foreach (var phantom in game.Actors.Where(a => a is Phantom))
        {
            var playerStone = GameObject.Instantiate(phanStonPrefab);
            playerStone.name = phantom.Name;
            Debug.Log("Po instnaciacii prefabu figurky ma TAG = " + playerStone.tag);
            var comp = playerStone.GetComponent<PlayerGameObject>();
            comp.Actor = phantom;
        }

        var playingPlayers = game.PlayingPlayers.PlayersInGame;
        // Detectives keep their order in game.Actors and are paired by index with PlayersInGame.
        // For example, the first detective gets the menu slot of the first configured player.
        var playingDetectives = game.Actors.Where(a => a is Detective).ToList();

        // Index pairing needs equal counts, so a mismatch throws before any detective piece is
        // made.
        if (playingPlayers.Count != playingDetectives.Count)
            throw new FieldAccessException("Nie je rovnaky pocet hracov v settings a naozaj");

        for (int i = 0; i < playingPlayers.Count; i++)
        {
            var detective = playingDetectives[i];

            var slipPosition = PlayerExpandedMenuHandler.GetActorSlip(playingPlayers[i].GuiPosition);
            // As in a new game, a detective with no menu slot still gets a piece, just no menu row.
            if (slipPosition != null)
            {
                slipPosition.Actor = detective; //nastavujem do riadku hraca v informacnom menu
            }

            var playerStone = GameObject.Instantiate(playerStonPrefab);
            playerStone.name = detective.Name;
            Debug.Log("Po instnaciacii prefabu figurky ma TAG = " + playerStone.tag);

            var comp = playerStone.GetComponent<PlayerGameObject>();
            comp.Actor = detective;
        }

        SetPlayerObjectPositionToSite();
    }

    /// <summary>
    /// Returns all roads attached to the given site, each paired with its other end.
    /// </summary>
    private List<UnityExtensions.Libs.Tuple<int, Road>> PickRoads(int forSite, IEnumerable<Road> allRoads)
    {
        // Keeps only roads for which IsAttaching(forSite) holds and pairs each with the value of
        // GetOtherEnd(forSite).
        return allRoads.Where(r => r.IsAttaching(forSite))
            .Select(r => UnityExtensions.Libs.Tuple.New(r.GetOtherEnd(forSite), r)).ToList();
    }

    private void AssignActorToGameObject(string gameObjName, Actor actor)
    {
        // Does nothing when no object has that name.
        GameObject go = GameObject.Find(gameObjName);

        if (go == null)
            return;

        var ego = go.GetComponent<PlayerGameObject>();
        ego.Actor = actor;
    }

    private void SetPlayerObjectPositionToSite()
    {
        var players = GameObject.FindGameObjectsWithTag("Player");
        var locations = GameObject.FindGameObjectsWithTag("Location");

        // Only locations with a bound Site are kept. Two locations bound to the same Site would
        // make ToDictionary throw.
        Dictionary<Site, GameObject> locationsToGo = locations
            .Where(loc => loc.GetComponent<LocationBehaviour>().Site != null)
            .ToDictionary(loc => loc.GetComponent<LocationBehaviour>().Site, loc => loc);


        foreach (var player in players)
        {
            var ego = player.GetComponent<PlayerGameObject>();
            // Pieces not yet linked to an actor are left where they are.
            if (ego.Actor == null) continue;

            var currentSite = GameState.Instance.GetCurrentSiteForActor(ego.Actor);

            // If the actor's site has no location object, the piece is not moved.
            if (locationsToGo.ContainsKey(currentSite))
            {
                var position = locationsToGo[currentSite].transform.position;

                //make locations travel
                var pgo = player.GetComponent<PlayerGameObject>();

                // The piece is teleported first and then targeted at the same spot. Its next
                // Update is then within the threshold and reports arrival at once, without walking
                // across the map.
                pgo.TeleportToPosition(position);
                pgo.TravelToLocation(locationsToGo[currentSite].GetComponent<LocationBehaviour>());

                Debug.Log("INIT ..... setting " + player.name + " @ " + position);
            }
        }
    }
}
