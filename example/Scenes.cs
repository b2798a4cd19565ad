/*
 * Builds every scene and UI prefab from code. Register only maps scene names and "UI/..." resource
 * paths to builder functions, so nothing is built until a scene loads or a resource is asked for.
 * Each builder makes objects with Go, adds a game script, and calls Fill, which gives every
 * still-empty serialized object field a new named child. Fields set before Fill are kept, and
 * skipped names stay null. Buttons and Wire then add buttons whose object names become the sender
 * names the scripts switch on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity editor's part: builds the game's scenes and UI prefabs in code and wires the
/// game's scripts to them, as the scene and prefab files did. No game logic lives here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed by the same 0 to 3 that becomes the Suit value, so a card's name is its face name
    /// followed by this letter.
    /// </summary>
    private static readonly string[] SuitLetters = { "H", "D", "S", "C" };
    /// <summary>
    /// The generic definition of AddComponent&lt;T&gt;, so Fill can close it over a field type
    /// known only at run time.
    /// </summary>
    private static readonly MethodInfo AddComponentMethod = typeof(GameObject).GetMethods()
        .First(m => m.Name == "AddComponent" && m.IsGenericMethodDefinition);

    public static void Register()
    {
        SceneManager.AddScene("menu", BuildMenu);
        // The names are "game" plus the seat count, which are the scenes MenuUI's Play loads for
        // MaxPlayers 2, 3 or 4.
        SceneManager.AddScene("game2", () => BuildGame(2));
        SceneManager.AddScene("game3", () => BuildGame(3));
        SceneManager.AddScene("game4", () => BuildGame(4));

        Resources.Add("UI/Bid", () =>
        {
            BidUI bid = Screen<BidUI>("Bid", "Confirm", "Close");
            // The slider moves in whole-number steps, and every value change calls OnBidding.
            bid.slider.wholeNumbers = true;
            bid.slider.onValueChanged.AddListener(value => bid.OnBidding());
            return bid.gameObject;
        });
        // This prefab copy gets Pause and Close buttons, while the HUD inside a game scene is
        // built by BuildGame with Pause only.
        Resources.Add("UI/Hud", () => BuildHud(null, "Pause", "Close").gameObject);
        Resources.Add("UI/GameSummary", () => Screen<GameSummaryUI>("GameSummary", "Close", "EarnMoney", "Share").gameObject);
        Resources.Add("UI/GameSettings", () => Screen<GameSettingsUI>("GameSettings", "Close").gameObject);
        Resources.Add("UI/Credits", () => Screen<CreditsUI>("Credits", "Close").gameObject);
        Resources.Add("UI/Rules", () => Screen<RulesUI>("Rules", "Close").gameObject);
        Resources.Add("UI/Stats", () => Screen<StatsUI>("Stats", "Close", "Reset").gameObject);
        Resources.Add("UI/Pause", () => Screen<PauseUI>("Pause", "Close", "Menu").gameObject);
        Resources.Add("UI/Leaderboard", BuildLeaderboard);
        Resources.Add("UI/Registration", BuildRegistration);
        Resources.Add("UI/WeeklyBonus", () =>
        {
            WeeklyBonusUI bonus = Screen<WeeklyBonusUI>("WeeklyBonus", "Close", "Leaderboard", "ClaimGift");
            bonus.coinIcon.SetActive(false);
            bonus.buttonText.text = "Weekly Leaders";
            return bonus.gameObject;
        });
        Resources.Add("UI/InAppPurchase", BuildShop);
        // One prefab per PopupType, stored under "UI/" plus the enum name, which is the path
        // PopupUI.ShowUI loads.
        foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
        {
            // Each builder lambda captures its own copy of the type.
            PopupType popupType = type;
            Resources.Add("UI/" + popupType, () => BuildPopup(popupType));
        }
    }

    // ---- scenes ----

    /// <summary>
    /// What every scene has: the canvas that screens go under, and the managers on their own
    /// objects. Returns the canvas.
    /// </summary>
    private static Transform BuildCommon()
    {
        GameObject canvas = Go("CanvasUIRoot", null);
        // PopupUI.ShowUI and PauseUI.ShowUI find this object by the name "CanvasUIRoot" to parent
        // their screens, so the name must stay.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        Go("Global", null).AddComponent<Global>();
        ServerHandler server = Go("ServerHandler", null).AddComponent<ServerHandler>();
        // Four placeholder avatar sprites, named avatar0 to avatar3.
        server.avatars = new Sprite[4];
        for (int i = 0; i < server.avatars.Length; i++)
        {
            server.avatars[i] = NamedSprite("avatar" + i);
        }
        server.leaderboard = new List<ProfileInfo>();
        Go("XmlHandler", null).AddComponent<XmlHandler>();
        return canvas.transform;
    }

    private static void BuildMenu()
    {
        Transform canvas = BuildCommon();

        MenuUI menu = Go("MenuUI", canvas).AddComponent<MenuUI>();
        // Fill adds the option Texts. The button names below are the cases MenuUI.OnButtonPressed
        // handles.
        Fill(menu);
        Buttons(menu, "Play", "Players", "Wild", "Betting", "Timer", "SkipTurn", "Settings", "Rules", "Stats",
            "Credits", "Shop", "Leaderboard", "Sound");

        Ticker ticker = Go("Ticker", canvas).AddComponent<Ticker>();
        Fill(ticker);

        TopAD ad = Go("TopAD", canvas).AddComponent<TopAD>();
        Fill(ad);
        // The ad's click goes to its own OnClick rather than through Wire.
        ad.gameObject.AddComponent<Button>().onClick.AddListener(() => ad.OnClick());

        // Its own Awake keeps it across scenes.
        SoundController sound = Go("SoundController", null).AddComponent<SoundController>();
        Go("Button", sound.transform).AddComponent<AudioSource>();
        Go("Popup", sound.transform).AddComponent<AudioSource>();
        Fill(sound);
        // Each sound link gets its name and an empty AudioClip.
        sound.sounds = Links("Button", "SlideIn", "SlideOut", "Deal", "CardPlay", "Cheers", "GameLose", "TimeOut");
        sound.musics = Links("Background");
    }

    /// <summary>
    /// A table for this many seats. Seat 0 (the local player) sits in panel 1 at the bottom; with
    /// four seats the others go round panels 2, 3 and 4, otherwise they share panel 3 at the top.
    /// </summary>
    private static void BuildGame(int seats)
    {
        Transform canvas = BuildCommon();

        // The deck holds 52 cards (4 suits times faces 1 to 13), each with a sprite named after
        // the card. gameDeck starts empty.
        CardDeck deck = Go("CardDeck", null).AddComponent<CardDeck>();
        Sprite back = NamedSprite("back");
        // The same back sprite is shared by the deck, deckPos and every slot.
        deck.cardBackFace = back;
        deck.gameDeck = new List<Card>();
        deck.deck = new List<Card>();
        for (int suit = 0; suit < 4; suit++)
        {
            for (int face = 1; face <= 13; face++)
            {
                Card card = new Card { face = face, suit = (Suit)suit, color = Card.SuitToColor((Suit)suit) };
                card.name = Card.GetFaceName(card) + SuitLetters[suit];
                card.image = NamedSprite(card.name);
                deck.deck.Add(card);
            }
        }

        // Built under the canvas before the table, with only the Pause button.
        BuildHud(canvas, "Pause");

        GameController game = Go("GameController", canvas).AddComponent<GameController>();
        Transform table = game.transform;
        // These fields are set before Fill, so Fill keeps them instead of adding children for
        // them.
        game.tablePanel = Go("tablePanel", table);
        game.deckPos = Go("deckPos", table).transform;
        game.deckPos.gameObject.AddComponent<Image>().sprite = back;
        // The waste slot has no click listener. The live slot's click calls OnPickOrUseCard(true),
        // as the pick button does, while pull passes false.
        game.waste = Slot("waste", table, back, null);
        game.live = Slot("live", table, back, card => GameController.Instance.OnPickOrUseCard(true));
        game.pick = DrawButton("pick", table, true);
        game.pull = DrawButton("pull", table, false);
        game.play = Btn("play", table, () => GameController.Instance.OnPlayButton()).gameObject;
        // The play button starts hidden.
        game.play.SetActive(false);
        // With 2 or 3 seats, player2Panel and player4Panel stay null. The position loop and the
        // seat-to-panel map below allow for that.
        Fill(game, seats == 4 ? new string[0] : new[] { "player2Panel", "player4Panel" });

        GameObject[] panels = { game.player1Panel, game.player2Panel, game.player3Panel, game.player4Panel };
        // Local offsets for panels 1 to 4: bottom, left, top and right.
        Vector3[] panelPositions = { new Vector3(0, -250), new Vector3(-520, 0), new Vector3(0, 250), new Vector3(520, 0) };
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i] != null)
            {
                panels[i].transform.localPosition = panelPositions[i];
            }
        }

        // Maps each seat to a panel index. With 3 seats, seats 1 and 2 both go to index 2
        // (player3Panel, at the top); with 2 seats, seat 1 sits there alone.
        int[] panelOfSeat = seats == 4 ? new[] { 0, 1, 2, 3 } : seats == 3 ? new[] { 0, 2, 2 } : new[] { 0, 2 };
        game.players = new List<Player>();
        game.dealerIndicators = new GameObject[seats];
        for (int s = 0; s < seats; s++)
        {
            Player player = Go("Seat" + s, panels[panelOfSeat[s]].transform).AddComponent<Player>();
            player.isLocal = s == 0;
            // Fill creates the indicator, chat bubble and hand children that the next lines place
            // and hide.
            Fill(player);
            player.turnIndicator.transform.localPosition = new Vector3(0, 120);
            player.turnIndicator.SetActive(false);
            // The hidden indicator is a private field read through GetHidden, and it is moved 1500
            // px left of the seat.
            GetHidden(player).localPosition = new Vector3(-1500, 120);
            // A null name puts the Text on the chat bubble itself.
            Label(null, player.chatBubble.transform, "Seat " + s + ": I want that card!");
            player.chatBubble.SetActive(false);

            CardHand hand = player.hand;
            // Only seat 0's hand takes input.
            hand.interactable = player.isLocal;
            hand.hand = new List<CardVisibility>();
            // Six inactive slots per seat, named like Seat1Card4. A click sends the slot to the
            // seat's OnCardSelect, and Program's tap index is this position in the list.
            for (int i = 0; i < 6; i++)
            {
                hand.hand.Add(Slot("Seat" + s + "Card" + i, hand.transform, back, card => player.OnCardSelect(card)));
            }

            // One hidden "dealer" label per seat, indexed by seat number.
            game.dealerIndicators[s] = Label("Seat" + s + "Dealer", player.transform, "dealer").gameObject;
            game.dealerIndicators[s].SetActive(false);
            game.players.Add(player);
        }
    }

    private static Transform GetHidden(Player player)
    {
        // Reads the non-public instance field by its name through reflection.
        return (Transform)typeof(Player).GetField("hiddenIndicator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
    }

    // ---- screens (prefabs) ----

    /// <summary>
    /// The HUD: the bet text sits in a row with a HorizontalLayoutGroup (switched on by the HUD
    /// once the text is set), and the timer text in a box that shows only while the timer runs.
    /// </summary>
    private static HudUI BuildHud(Transform parent, params string[] buttons)
    {
        HudUI hud = Go("Hud", parent).AddComponent<HudUI>();
        GameObject betRow = Go("Bet", hud.transform);
        // The layout group is added disabled and stays off until the HUD switches it on.
        betRow.AddComponent<HorizontalLayoutGroup>().enabled = false;
        hud.betAmountText = Label("betAmountText", betRow.transform, string.Empty);
        // The Timer box is created inactive.
        hud.timerText = Label("timerText", Go("Timer", hud.transform, false).transform, string.Empty);
        // Fill runs after the two texts are set, so they are kept.
        Fill(hud);
        Buttons(hud, buttons);
        return hud;
    }

    private static GameObject BuildLeaderboard()
    {
        LeaderboardUI board = Screen<LeaderboardUI>("Leaderboard", "Close");
        // The Next button is placed under buttonEnabled, which Fill created in Screen, but is
        // still wired to the board.
        Wire(board, "Next", board.buttonEnabled.transform);
        // The row template: copied once per leaderboard entry.
        LeaderboardElementUI row = board.refElement.AddComponent<LeaderboardElementUI>();
        Fill(row);
        // The rank text gets a Gradient.
        row.rank.gameObject.AddComponent<Gradient>();
        // The template stays inactive so only its copies show.
        board.refElement.SetActive(false);
        return board.gameObject;
    }

    private static GameObject BuildRegistration()
    {
        RegistrationUI registration = Screen<RegistrationUI>("Registration", "Close", "link", "Register", "Fb");
        // The loading text goes on the loader object itself, and the loader starts hidden.
        Label(null, registration.loader.transform, "Loading...");
        registration.loader.SetActive(false);
        // Each field runs its check when editing ends; the passed text is ignored and the field
        // itself is read. The email and location checks serve both the custom and the Facebook
        // form.
        EndEdit(registration.nameCustom, registration.NameCheck);
        EndEdit(registration.emailCustom, registration.EmailCheck);
        EndEdit(registration.locationCustom, registration.LocationCheck);
        EndEdit(registration.emailFB, registration.EmailCheck);
        EndEdit(registration.locationFB, registration.LocationCheck);
        return registration.gameObject;
    }

    private static GameObject BuildShop()
    {
        InAppPurchaseUI shop = Screen<InAppPurchaseUI>("InAppPurchase", "Close");
        shop.pricesText = new Text[6];
        for (int i = 0; i < shop.pricesText.Length; i++)
        {
            // A for loop has one variable for all iterations, so without this copy every Buy
            // button would call OnIAP(6).
            int index = i;
            shop.pricesText[i] = Label("Price" + i, shop.transform, string.Empty);
            // Buy0 to Buy5 play the button sound, then buy the item at that index.
            Btn("Buy" + i, shop.transform, () =>
            {
                shop.OnButtonDown();
                shop.OnIAP(index);
            });
        }
        return shop.gameObject;
    }

    private static GameObject BuildPopup(PopupType type)
    {
        PopupUI popup = Screen<PopupUI>(type.ToString());
        // Popup, PopupPlayAgain and PopupMiniGame get Yes and No; PopupError and
        // PopupVideoNotAvailable get Close. Any other type gets no buttons.
        if (type == PopupType.Popup || type == PopupType.PopupPlayAgain || type == PopupType.PopupMiniGame)
        {
            Buttons(popup, "Yes", "No");
        }
        else if (type == PopupType.PopupError || type == PopupType.PopupVideoNotAvailable)
        {
            Buttons(popup, "Close");
        }
        return popup.gameObject;
    }

    // ---- helpers ----

    /// <summary>
    /// A screen's root: an object with a "Title" text, the script, its fields filled and its
    /// buttons wired.
    /// </summary>
    private static T Screen<T>(string name, params string[] buttons) where T : MonoBehaviour, new()
    {
        // Created with no parent. ShowUI places each instance under the canvas.
        GameObject root = Go(name, null);
        // The title child holds the screen's name and exists before Fill runs.
        Label("Title", root.transform, name);
        T script = root.AddComponent<T>();
        Fill(script);
        Buttons(script, buttons);
        return script;
    }

    /// <summary>
    /// Does what the scene data did for a script: every serialized field (public, or private with
    /// [SerializeField]) that names a GameObject, Transform or component and is still empty (and is
    /// not in skip) gets a new child object named after the field, carrying that component. A
    /// CountAnimation also gets its Text; an InputField gets "Placeholder" and "Text" children.
    /// </summary>
    private static void Fill(Component owner, params string[] skip)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Walks from the script's own type up through its bases and stops before MonoBehaviour.
        // DeclaredOnly makes each field come up once, from the type that declares it.
        for (Type type = owner.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(flags))
            {
                Type fieldType = field.FieldType;
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                bool isObject = fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType);
                // Fields that are already assigned are skipped using Unity's Object null test, so
                // callers set a field before Fill to keep their own object.
                if (!serialized || !isObject || skip.Contains(field.Name) || (UnityEngine.Object)field.GetValue(owner) != null)
                {
                    continue;
                }

                GameObject child = Go(field.Name, owner.transform);
                object value = child;
                // Transform fields, including subclasses such as RectTransform, get the child's
                // transform rather than a new component.
                if (typeof(Transform).IsAssignableFrom(fieldType))
                {
                    value = child.transform;
                }
                else if (fieldType != typeof(GameObject))
                {
                    // CountAnimation reads its Text in Awake, which runs when the component is
                    // added, so the Text has to be added first.
                    if (fieldType == typeof(CountAnimation))
                    {
                        child.AddComponent<Text>();
                    }
                    value = AddComponentMethod.MakeGenericMethod(fieldType).Invoke(child, null);
                    InputField input = value as InputField;
                    if (input != null)
                    {
                        // The placeholder shows the field's name, and the value text starts empty.
                        input.placeholder = Label("Placeholder", child.transform, field.Name);
                        input.textComponent = Label("Text", child.transform, string.Empty);
                    }
                }
                field.SetValue(owner, value);
            }
        }
    }

    /// <summary>Buttons under the script's object, each wired to the script.</summary>
    private static void Buttons(MonoBehaviour script, params string[] names)
    {
        foreach (string name in names)
        {
            // Each button becomes a child of the script's object.
            Wire(script, name, script.transform);
        }
    }

    /// <summary>
    /// A button whose click calls the script's OnButtonDown and then OnButtonPressed with the
    /// button's object.
    /// </summary>
    private static Button Wire(MonoBehaviour script, string name, Transform parent)
    {
        // Both handlers are bound by method name while the button is built, so a script lacking
        // OnButtonDown or OnButtonPressed(GameObject) fails here rather than on click.
        Action down = (Action)Delegate.CreateDelegate(typeof(Action), script, "OnButtonDown");
        Action<GameObject> pressed = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), script, "OnButtonPressed");
        // Declared before the lambda so the lambda can capture it; by the time a click runs, it
        // holds the built button.
        Button button = null;
        button = Btn(name, parent, () =>
        {
            down();
            // The sender is the button's object, and its name is what OnButtonPressed switches on.
            pressed(button.gameObject);
        });
        return button;
    }

    private static Button Btn(string name, Transform parent, Action click)
    {
        Button button = Go(name, parent).AddComponent<Button>();
        button.onClick.AddListener(() => click());
        return button;
    }

    /// <summary>pick or pull: a button, not clickable until a turn starts, with a "Gradient" child.</summary>
    private static GameObject DrawButton(string name, Transform parent, bool isPick)
    {
        Button button = Btn(name, parent, () => GameController.Instance.OnPickOrUseCard(isPick));
        // Not clickable until a turn starts.
        button.interactable = false;
        Go("Gradient", button.transform).AddComponent<Gradient>();
        return button.gameObject;
    }

    /// <summary>A card slot (hidden until a card is put in): an Image and a Button.</summary>
    private static CardVisibility Slot(string name, Transform parent, Sprite back, Action<CardVisibility> click)
    {
        // Starts inactive, so Program's walk leaves it out until it is shown.
        GameObject go = Go(name, parent, false);
        go.AddComponent<Image>().sprite = back;
        CardVisibility card = go.AddComponent<CardVisibility>();
        Button button = go.AddComponent<Button>();
        if (click != null)
        {
            // The waste slot passes null and so gets no listener.
            button.onClick.AddListener(() => click(card));
        }
        return card;
    }

    private static void EndEdit(InputField input, Action<InputField> check)
    {
        // The end-edit text is ignored, and check reads the field directly.
        input.onEndEdit.AddListener(text => check(input));
    }

    /// <summary>A Text on a new child, or on the parent itself when name is null.</summary>
    private static Text Label(string name, Transform parent, string text)
    {
        GameObject go = name == null ? parent.gameObject : Go(name, parent);
        Text label = go.AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static SoundController.SoundLink[] Links(params string[] names)
    {
        return names.Select(n => new SoundController.SoundLink { name = n, sound = new AudioClip() }).ToArray();
    }

    private static Sprite NamedSprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    private static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // With worldPositionStays false, the child keeps default local values, which the
            // builders then set as local positions.
            go.transform.SetParent(parent, false);
        }
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }
}
