/*
 * Turns chat commands into game-setting changes, either by counting viewer votes or by acting at
 * once. GetMessage strips the leading '!' and resets the per-message fields, then Parse walks the
 * words as a recursive state machine over the shared index field, resolving names through the
 * dictionaries CacheLookups builds at Start. When parsing without apply, a finished command
 * becomes a vote keyed by its text. Update or OnRoundStart later runs CheckAndApplyVotes, which
 * re-parses the winning texts through ParseAndApply with apply set, so the Apply overloads change
 * presets, rows or sliders. Sky junk drops, player swaps and help whispers act during the first
 * parse and never pass through the vote table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageInterpreter : IListenToMainGameEvents
{
    /// <summary>
    /// Set by Start; Instance falls back to a search of loaded objects while it is still null.
    /// </summary>
    public static MessageInterpreter instance;

    /// <summary>
    /// Shortcut words filled in the inspector. CacheLookups keys each one by its normalized macro
    /// word, so two macros that normalize to the same word make Dictionary.Add throw at Start.
    /// </summary>
    public List<Macro> macros;
    Dictionary<string, Macro> macroLookup;

    /// <summary>
    /// Name lookups filled by CacheLookups. Keys are normalized names plus their singular and
    /// space-free variants, and the first object to claim a key keeps it.
    /// </summary>
    private Dictionary<string, GamePreset> presetsLookup;
    private Dictionary<string, CategoryPreset> categoryPresetLookup;
    private Dictionary<string, GameModifierCategory> categoryLookup;
    private Dictionary<string, GameModifierRow> rowLookup;
    private Dictionary<string, GameModifier> modifierLookup;
    /// <summary>
    /// Pending votes. The key is the command text as typed after the '!', prefix included, and the
    /// value holds the distinct users who backed it. Texts that differ only in case or commas, such
    /// as "PG ball huge" and "pg ball huge,", land under separate keys.
    /// </summary>
    private Dictionary<string, List<string>> votes;

    /// <summary>
    /// Gates the OnGUI debug panel.
    /// </summary>
    public bool enableGUI = false;

    /// <summary>
    /// First word every command needs. Both sides are normalized before comparing, so any casing
    /// works. SendMessageToOthers and GenerateCommand also put it in front of their text.
    /// </summary>
    public static string PREFIX = "PC";
    public static string PRESET = "preset";
    /// <summary>
    /// Keyword alternatives that BEGIN, CATEGORY and ROW compare with one normalized word at a
    /// time.
    /// </summary>
    public static string[] SECONDED = { "seconded", "second", "copy", "ditto" };
    public static string[] VOTE = { "vote", "choose", "vote for" };
    public static string[] SKY_JUNK = { "junk", "sky junk", "skyjunk", "drop", "drop sky junk" };
    public static string[] SWAP = { "swap", "swap players" };
    public static string[] DEFAULT = { "default", "reset", "normal", "standard" };
    public static string[] RANDOM = { "random", "rand", "%" };
    /// <summary>
    /// Upper bound applied in SkyJunk, so "PG junk 25" drops 10 pieces.
    /// </summary>
    public static int MAX_SKY_JUNK = 10;

    /// <summary>
    /// Voter count that VoteValid requires under VotingMode.Any. It also decides the messages:
    /// AddVote prints running counts when it is above 1, and ApplyVote then prints the final count.
    /// </summary>
    private int minimumVotesRequired = 1;
    /// <summary>
    /// Instant applies votes from Update while a round is running; NextRound waits for
    /// OnRoundStart. UpdateSettings only ever picks Instant or NextRound.
    /// </summary>
    public enum ApplicationTime { Instant, Interval, NextRound };
    private ApplicationTime applicationTime = ApplicationTime.Instant;

    /// <summary>
    /// Chooses how CheckAndApplyVotes picks winners: Any applies every command at the threshold,
    /// Majority the command with the most voters, Minority the one with the fewest.
    /// </summary>
    public enum VotingMode { Any, Majority, Minority };
    private VotingMode votingMode = VotingMode.Any;

    private int voteCooldown;

    /// <summary>
    /// Reused scratch list of vote keys to remove once CheckAndApplyVotes has finished enumerating
    /// votes.
    /// </summary>
    private List<string> toClear;

    /// <summary>
    /// Returns the static field, and searches loaded objects for it only while it is null, for
    /// example when read before Start.
    /// </summary>
    public static MessageInterpreter Instance { get {
            if (instance == null)
            {
                instance = FindObjectOfType<MessageInterpreter>();
            }
            return instance;
        } }



    /// <summary>
    /// Key of the last command that any user newly backed, seconded votes included, and the target
    /// of the SECONDED keywords. It is cleared at match start and every frame in the menu.
    /// </summary>
    private string mostRecentVote;
    /// <summary>
    /// Only first-hand votes set this, so a chain of "ditto" messages still names the viewer who
    /// first proposed the command.
    /// </summary>
    private string mostRecentUserToVote;

    /// <summary>
    /// Feature switches checked in BEGIN before their keywords are tried. When a switch is off, its
    /// keywords fall through to the macro and name lookups.
    /// </summary>
    private bool skyJunkDropEnabled = true;
    private bool swapEnabled = true;
    private bool setChoices = true;
    private bool displayChat = true;

    // Parsing
    private GameModifierCategory category;
    /// <summary>
    /// Parse targets carried between recursive Parse calls. GetMessage does not clear them, so each
    /// branch assigns the field that the next state reads.
    /// </summary>
    private GameModifierRow row;
    private GameModifier modifier;
    private GamePreset preset;
    private CategoryPreset categoryPreset;
    /// <summary>
    /// Players 1 to 4 marked by GetPlayerFilter, indexed from 0. They are only consulted when
    /// useFilter is set and the target supports per-player settings.
    /// </summary>
    private bool[] applyToPlayersFilter;
    private bool useFilter;
    /// <summary>
    /// NegativeInfinity means that no slider number has been read yet. SLIDER_VALUE and
    /// GetCurrentNumber both rely on this sentinel.
    /// </summary>
    private float sliderValue;

    /// <summary>
    /// Sender of the message being parsed; Vote, VoteFor, Seconded and Whisper read it.
    /// </summary>
    private string user;

    /// <summary>
    /// Command text after the '!'. Vote and VoteFor use it as the vote key, and Seconded replaces
    /// it with the command being seconded.
    /// </summary>
    private string lastMessage;

    /// <summary>
    /// Position of the word Parse is reading. It starts at -1 because every Parse call increments
    /// it before reading, and the match helpers move it forward over multi-word names.
    /// </summary>
    private int index;

    /// <summary>
    /// Set when ROW or CATEGORY read a RANDOM keyword. GetMessage clears it, but ParseAndApply does
    /// not.
    /// </summary>
    private bool randomModifierSelected;

    /// <summary>
    /// Set for a DEFAULT keyword and cleared the same way as the random flag.
    /// </summary>
    private bool defaultModifierSelected;

    // Debugging twitch in editor
    private string channel = "";
    /// <summary>
    /// Text for the debug Test button. It goes through GetMessage in twitch mode, so it needs a
    /// leading '!' to be parsed; the default "?" is only shown as chat.
    /// </summary>
    private string test = "?";
    public bool debug = true;
    /// <summary>
    /// Filled by Error and Success, and logged by GetMessage only when the parse ends in FAIL.
    /// </summary>
    private string lastErrorMessage = "";
    /// <summary>
    /// Parse states plus two outcomes: END means handled or ignored, FAIL means rejected.
    /// GetMessage only reacts to FAIL.
    /// </summary>
    enum InterpreterState { CHECK_PREFIX, BEGIN, END, FAIL, PLAYER_FILTER, CATEGORY, ROW, MODIFIER, SLIDER_VALUE, BEGIN_PRESET, PRESET, CATEGORY_PRESET, VOTE_NUMBER, SKY_JUNK, SWAP_PLAYERS_FIRST_PLAYER, SWAP_PLAYERS_SECOND_PLAYER, SECONDED };

    /// <summary>
    /// The lookups must exist before any message is parsed, because GetMacro and the match helpers
    /// read them. The filter array and the vote table are also created here, so GetMessage would
    /// throw on applyToPlayersFilter if it ran before Start.
    /// </summary>
    private void Start()
    {
        instance = this;
        CacheLookups();
        applyToPlayersFilter = new bool[4];
        votes = new Dictionary<string, List<string>>();
        UpdateSettings();
    }

    /// <summary>
    /// Rereads the chat settings. The vote-type switch maps "Next Round" to NextRound and every
    /// other string, unknown ones included, to Instant.
    /// </summary>
    public void UpdateSettings()
    {
        displayChat = UnitySingleton<Settings>.instance.GetBool(Setting.TwitchDisplayChat, true);
        // int.TryParse writes 0 when parsing fails. An unparsable setting therefore makes
        // VoteValid accept every recorded command.
        int.TryParse(UnitySingleton<Settings>.instance.GetString(Setting.TwitchVotesRequired, true), out minimumVotesRequired);
        switch (UnitySingleton<Settings>.instance.GetString(Setting.TwitchVoteType, true))
        {
            case "Instant":
            default:
                applicationTime = ApplicationTime.Instant;
                break;
            case "Next Round":
                applicationTime = ApplicationTime.NextRound;
                break;
        }
        UnitySingleton<TwitchCanvas>.instance.SetPosition(UnitySingleton<Settings>.instance.GetString(Setting.TwitchDisplayLocation, true));
    }

    /// <summary>
    /// Drops the votes left from the previous match so they cannot be applied in the new one.
    /// </summary>
    public override void OnMatchStart()
    {
        base.OnMatchStart();
        votes.Clear();
        mostRecentVote = null;
    }

    /// <summary>
    /// In NextRound mode, every vote gathered before this point is checked as the round begins.
    /// ApplyVote only restricts the game state in Instant mode, so these votes are applied.
    /// </summary>
    public override void OnRoundStart()
    {
        base.OnRoundStart();
        if (applicationTime == ApplicationTime.NextRound)
        {
            CheckAndApplyVotes();
        }
    }

    void Update()
    {
        // Votes are thrown away every frame while in the menu.
        if (GameController.instance.state == GameController.State.Menu)
        {
            votes.Clear();
            mostRecentVote = null;
        }
        // In Instant mode votes are checked every frame during the round intro, the round and the
        // score screen. ApplyVote still ignores the score screen.
        if (GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundIntro || GameController.instance.state == GameController.State.RoundScores)
        {
            if (applicationTime == ApplicationTime.Instant)
            {
                CheckAndApplyVotes();
            }
        }


    }

    /// <summary>
    /// Picks the winning vote keys according to votingMode, applies them through ApplyVote, and
    /// then removes the keys that were applied.
    /// </summary>
    private void CheckAndApplyVotes()
    {
        if (toClear == null) { toClear = new List<string>(); }
        toClear.Clear();

        switch (votingMode)
        {
            case VotingMode.Any:
                // Applied keys are removed only after the loop, because removing from a Dictionary
                // while enumerating it would break the foreach.
                foreach (KeyValuePair<string, List<string>> kvp in votes)
                {
                    if (VoteValid(kvp))
                    {
                        ApplyVote(kvp);
                        toClear.Add(kvp.Key);
                    }
                }
                break;
            case VotingMode.Majority:
                {
                    // Majority ignores minimumVotesRequired. Starting at 0 and comparing with >=
                    // means any non-empty table yields a winner, and a tie goes to the entry
                    // enumerated last: counts 2, 3, 3 pick the second 3.
                    int majority = 0;
                    KeyValuePair<string, List<string>>? best = null;
                    foreach (KeyValuePair<string, List<string>> kvp in votes)
                    {
                        int voteCount = kvp.Value.Count;
                        if (voteCount >= majority)
                        {
                            best = kvp;
                            majority = voteCount;
                        }
                    }
                    if (best != null)
                    {
                        ApplyVote((KeyValuePair<string, List<string>>)best);
                        toClear.Add(((KeyValuePair<string, List<string>>)best).Key);
                    }
                }
                break;
            case VotingMode.Minority:
                {
                    // Minority picks the command with the fewest voters. Because of <=, ties also
                    // go to the entry enumerated last: counts 1, 4, 1 pick the second 1.
                    float minority = float.PositiveInfinity;
                    KeyValuePair<string, List<string>>? best = null;
                    foreach (KeyValuePair<string, List<string>> kvp in votes)
                    {
                        int voteCount = kvp.Value.Count;
                        if (voteCount <= minority)
                        {
                            best = kvp;
                            minority = voteCount;
                        }
                    }
                    if (best != null)
                    {
                        ApplyVote((KeyValuePair<string, List<string>>)best);
                        toClear.Add(((KeyValuePair<string, List<string>>)best).Key);
                    }
                }
                break;
        }

        // Keys are removed even when ApplyVote returned early without applying anything.
        for (int i = 0; i < toClear.Count; i++)
        {
            if (votes.ContainsKey(toClear[i]))
            {
                votes.Remove(toClear[i]);
            }
        }
    }

    /// <summary>
    /// Only used by VotingMode.Any. With a required count of 3, a command backed by 2 users stays
    /// pending.
    /// </summary>
    private bool VoteValid(KeyValuePair<string, List<string>> kvp)
    {
        return (kvp.Value.Count >= minimumVotesRequired);
    }

    /// <summary>
    /// Announces the winning command, adding its voter count when more than one vote is required.
    /// It then re-parses the command text with apply set, so the matching Apply overload changes
    /// the game.
    /// </summary>
    private void ApplyVote(KeyValuePair<string, List<string>> kvp)
    {
        // In Instant mode this returns on the score screen, so the vote is neither announced nor
        // applied. CheckAndApplyVotes still clears its key, so that vote is dropped.
        if (applicationTime == ApplicationTime.Instant && GameController.instance.state != GameController.State.Round && GameController.instance.state != GameController.State.RoundIntro)
        {
            return;
        }
        if (minimumVotesRequired > 1)
        {
            UnitySingleton<TwitchCanvas>.instance.AddLine("Vote Successful: " + HumanReadableCommand(kvp.Key) + " (" + kvp.Value.Count + " votes).");
        }
        else
        {
            UnitySingleton<TwitchCanvas>.instance.AddLine("" + HumanReadableCommand(kvp.Key) + ".");
        }
        ParseAndApply(kvp.Key);
    }

    /// <summary>
    /// Returns 0 for a command that no one has backed yet.
    /// </summary>
    private int GetVoteCount(string command)
    {
        if (!votes.ContainsKey(command))
        {
            return 0;
        }
        return votes[command].Count;
    }

    // Return true if vote added
    private bool AddVote(string command, string user, bool seconded = false)
    {
        // The list is created on first use. A user already in it is not added again, and the
        // method then returns false.
        if (!votes.ContainsKey(command))
        {
            votes.Add(command, new List<string>());
        }

        if (!votes[command].Contains(user))
        {
            votes[command].Add(user);
            // mostRecentVote moves for seconded votes too, so the next "ditto" follows the same
            // command.
            mostRecentVote = command;

            if (!seconded)
            {
                mostRecentUserToVote = user;
                // The running count is printed only for first-hand votes, and only when votes must
                // add up or wait for the next round. With a single vote in Instant mode, the next
                // Update applies the command and ApplyVote's line is enough.
                if (minimumVotesRequired > 1 || applicationTime != ApplicationTime.Instant)
                {
                    UnitySingleton<TwitchCanvas>.instance.AddLine("Vote for " + HumanReadableCommand(command) + ". Vote Count " + GetVoteCount(command) + " / " + minimumVotesRequired + ".");
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the user's vote to the most recent vote, or to the named viewer's while theirs is the
    /// most recent. The command is then parsed as the user's own, so a vote between rounds counts
    /// them on the voting screen too (their vote here is already counted).
    /// </summary>
    private InterpreterState Seconded(string user, string playerToSecond)
    {
        // The conditions are checked left to right, so the vote is added only when a recent vote
        // exists and the optional named viewer, with any leading '@' dropped, is its proposer. A
        // repeat by the same user fails inside AddVote.
        if (mostRecentVote == null || (playerToSecond != null && !match(playerToSecond.TrimStart('@'), mostRecentUserToVote)) || !AddVote(mostRecentVote, user, true))
        {
            return InterpreterState.FAIL;
        }
        // index must restart at -1 because Parse increments it before reading the first word of
        // the seconded text.
        lastMessage = mostRecentVote;
        index = -1;
        return Parse(lastMessage.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), InterpreterState.CHECK_PREFIX, false);
    }

    /// <summary>
    /// Counts the user's vote in the running between-round vote. Choices are numbered from 1, left
    /// to right.
    /// </summary>
    private InterpreterState VoteFor(string user, int value)
    {
        // ViewerVote takes a 0-based choice, so "PG vote 1" asks for index 0.
        if (!UnitySingleton<VotingCanvas>.instance.ViewerVote(user, value - 1))
        {
            return Error("No Choice " + value + " To Vote For", InterpreterState.FAIL);
        }
        // The message text is also recorded in the vote table under this user.
        AddVote(lastMessage, user, false);
        return Success();
    }

    /// <summary>
    /// Turns a command key into chat text. Outside eight-player mode the numbers 5 to 8 are cut,
    /// the prefix is removed whichever case title-casing leaves on it, and full player lists are
    /// removed. For example, "PG ball huge 1 2 3 4 5 6 7 8" shown in four-player mode reduces to
    /// the setting words alone.
    /// </summary>
    private string HumanReadableCommand(string command)
    {
        if (!Globals.instance.eightPlayerMode)
        {
            command = command.Replace(" 5", "").Replace(" 6", "").Replace(" 7", "").Replace(" 8", "");
        }
        return Utils.ToTitleCase(command).Replace("Pg ", "").Replace("PG ", "").Replace(" 1 2 3 4 5 6 7 8", "").Replace(" 1 2 3 4", "");
    }

    /// <summary>
    /// Empties the chat display at the end of every round.
    /// </summary>
    public override void OnRoundEnd()
    {
        base.OnRoundEnd();

        UnitySingleton<TwitchCanvas>.instance.Clear();
    }

    /// <summary>
    /// Debug panel with a channel field, Connect or Disconnect, and a box that sends a test command
    /// as "testuser".
    /// </summary>
    void OnGUI()
    {
        if (!enableGUI) { return; }
        GUILayout.BeginHorizontal();
        if (!TwitchIrc.Instance.IsConnected)
        {
            GUILayout.Label("Twitch Channel: ");
            channel = GUILayout.TextField(channel, GUILayout.Width(200));
            if (GUILayout.Button("Connect"))
            {
                UnitySingleton<TwitchReader>.instance.Connect(channel);
            }
        }
        else
        {
            if (GUILayout.Button("Disconnect"))
            {
                TwitchIrc.Instance.Disconnect();
            }
        }

        GUILayout.Label("Test Command: ");
        test = GUILayout.TextField(test, GUILayout.Width(200));
        if (GUILayout.Button("Test"))
        {
            GetMessage("testuser", test);
        }

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Re-enters SendMessageToOthers with fromRPC equal to Online.RPC, so while RPC is on the
    /// re-entry returns at once.
    /// </summary>
    private void RpcSendMessageToOthers(string message)
    {
        SendMessageToOthers(message, Online.RPC);
    }

    /// <summary>
    /// Takes a command without its prefix. On a non-host online client the text is parsed locally
    /// as PREFIX plus the text, with an empty user and twitch mode off, so no '!' is needed: "ball
    /// huge" becomes "PC ball huge".
    /// </summary>
    public void SendMessageToOthers(string message, bool fromRPC = false)
    {
        if (fromRPC) { return; } // No double RPC sending (if host, you'll get this function from the host through the network - don't re-call the client functions back to the host)

        if (Online.RPC && !fromRPC)
        {
            RpcSendMessageToOthers(message);
        }
        if (Online.isOnline && !MyNetworkManager.instance.isHost)
        {
            GetMessage("", PREFIX + " " + message, false);
        }
    }

    public void GetMessage(string user, string message, bool twitchMode = true)
    {
        // Messages from the user "__SERVER" are ignored entirely.
        if (user == "__SERVER") { return; }

        if (twitchMode)
        {
            // In twitch mode an empty message is dropped. A message without a leading '!' is
            // ordinary chat: it is shown when displayChat is on and is never parsed.
            if (message.Length == 0) { return; }
            if (message[0] != '!')
            {
                if (displayChat)
                {
                    UnitySingleton<TwitchCanvas>.instance.AddLine(user + ": " + message);
                }
                return;
            }
            message = message.Substring(1);
        }

        
        // Parse keeps its working state in fields, so the per-message values must be reset here
        // before each parse.
        this.user = user;
        lastMessage = message;
        lastErrorMessage = "";
        for (int i = 0; i < applyToPlayersFilter.Length; i++)
        {
            applyToPlayersFilter[i] = false;
        }
        useFilter = false;
        sliderValue = float.NegativeInfinity;
        randomModifierSelected = false;
        defaultModifierSelected = false;
        
        
        // RemoveEmptyEntries drops repeated spaces, so "PG  ball" is read as two words.
        string[] words = message.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        index = -1;
        // apply is false here, so a complete command is turned into a vote instead of being
        // applied.
        InterpreterState state = Parse(words, InterpreterState.CHECK_PREFIX, false);
        if (state == InterpreterState.FAIL)
        {
            if (debug) { Debug.LogError(lastErrorMessage); }
        }

        // A rejected command is echoed to chat like plain text, so viewers still see what was
        // typed.
        if (state == InterpreterState.FAIL && displayChat)
        {
            // Display failed actions
            UnitySingleton<TwitchCanvas>.instance.AddLine(user + ": " + message);
        }
    }

    /// <summary>
    /// Lowercases, trims and removes commas: " Huge, " becomes "huge".
    /// </summary>
    public string normaliseWord(string word)
    {
        return word.ToLower().Trim().Replace(",","");
    }

    /// <summary>
    /// Only the second argument is normalized, so callers pass a word that is already normalized.
    /// </summary>
    private bool match(string word, string other)
    {
        return word.Equals(normaliseWord(other));
    }
    
    // Also advances index to match the number of strings in others
    private bool match(string[] words, string other)
    {
        // Compares each space-separated part of other with the words from the field index on. On a
        // full match the field moves to the last matched word, so "beach ball" matched at index 2
        // leaves index at 3. On a mismatch the field is unchanged.
        string[] otherParts = other.Split(new char[] { ' ' });
        for (int i = 0; i < otherParts.Length; i++)
        {
            // This local shadows the field only inside the loop; after the loop the name refers to
            // the field again.
            int index = this.index + i;
            if (index >= words.Length) { return false; }
            bool m = match(words[index], otherParts[i]);
            if (!m)
            {
                return false;
            }
        }
        index += otherParts.Length - 1;
        return true;
    }

    private bool match(string word, string[] alternatives)
    {
        // A null list, such as unset alternative names, never matches; otherwise the first
        // alternative that matches wins.
        if (alternatives == null) { return false; }
        for (int i = 0; i < alternatives.Length; i++)
        {
            if (match(word, alternatives[i])) { return true; }
        }
        return false;
    }

    private bool match(string[] words, string[] alternatives)
    {
        if (alternatives == null) { return false; }
        for (int i = 0; i < alternatives.Length; i++)
        {
            if (match(words, alternatives[i])) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Used for vote winners and for CompanionApp commands. It resets index, the player filter and
    /// the slider value before parsing with apply set, but leaves the random and default flags
    /// unchanged.
    /// </summary>
    private InterpreterState ParseAndApply(string message)
    {
        string[] words = message.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        index = -1;
        lastErrorMessage = "";
        for (int i = 0; i < applyToPlayersFilter.Length; i++)
        {
            applyToPlayersFilter[i] = false;
        }
        useFilter = false;
        sliderValue = float.NegativeInfinity;
        return Parse(words, InterpreterState.CHECK_PREFIX, true);
    }

    /// <summary>
    /// Each call advances index by one and reads that word, which is null past the end. Each branch
    /// recurses with its next state, and every recursive call's result is returned directly, so a
    /// nested call that overwrites the shared fields cannot disturb a caller.
    /// </summary>
    private InterpreterState Parse(string[] words, InterpreterState state = InterpreterState.CHECK_PREFIX, bool apply = false)
    {
        index++;
        string rawWord = null;
        string word = null;
        float number = float.NegativeInfinity;
        if (index < words.Length)
        {
            rawWord = words[index];
        }
        if (rawWord != null) { word = normaliseWord(rawWord); }
        switch (state)
        {
            case InterpreterState.CHECK_PREFIX:
                // An empty message ends quietly. A first word other than the prefix ends quietly
                // as well, unless it is "help" or "?", in which case a hint on how to start a
                // command is whispered.
                if (word == null)
                {
                    return InterpreterState.END;
                }
                if (!match(word, PREFIX))
                {
                    if (GetHelp(word))
                    {
                        return Help("To interact with Party Golf Bot, begin your message with 'PG'.\nExample: PG help");
                    }
                    return InterpreterState.END;
                }
                return Parse(words, InterpreterState.BEGIN, apply);
            // The order matters. The help, second, vote, junk and swap keywords are tried before
            // macros and then category, row and category-preset names, so while a feature is on, a
            // name equal to one of its keywords is never reached here.
            case InterpreterState.BEGIN:
                // "PG" on its own fails, so it is echoed to chat.
                if (word == null)
                {
                    return InterpreterState.FAIL;
                }
                else if (GetHelp(word))
                {
                    return Help();
                }
                else if (match(word, SECONDED))
                {
                    return Parse(words, InterpreterState.SECONDED, apply);
                }
                else if (setChoices && match(word, VOTE))
                {
                    return Parse(words, InterpreterState.VOTE_NUMBER, apply);
                }
                else if (skyJunkDropEnabled && match(word, SKY_JUNK))
                {
                    return Parse(words, InterpreterState.SKY_JUNK, apply);
                }
                else if (swapEnabled && match(word, SWAP))
                {
                    return Parse(words, InterpreterState.SWAP_PLAYERS_FIRST_PLAYER, apply);
                }
                else
                {
                    // Macros are looked up by this single word only. Multi-word names go on to the
                    // lookups below.
                    Macro m = GetMacro(word);
                    if (m != null)
                    {
                        // The checks below pick the first non-null of category, row,
                        // categoryPreset, modifier; a field the macro leaves empty is null.
                        category = m.category;
                        row = m.row;
                        categoryPreset = null;
                        modifier = null;
                        if (m.catgoryPresetWrapper != null)
                        {
                            categoryPreset = m.catgoryPresetWrapper.preset;
                        }
                        if (m.modifierWrapper != null)
                        {
                            modifier = m.modifierWrapper.modifier;
                        }
                        preset = m.preset;

                        if (category != null)
                        {
                            return Parse(words, InterpreterState.CATEGORY, apply);
                        }
                        else if (row != null)
                        {
                            return Parse(words, InterpreterState.ROW, apply);
                        }
                        else if (categoryPreset != null)
                        {
                            return Parse(words, InterpreterState.CATEGORY_PRESET, apply);
                        }
                        else if (modifier != null)
                        {
                            return Parse(words, InterpreterState.MODIFIER, apply);
                        }
                    }
                    else
                    {
                        // Each lookup tries runs of words starting here, shortest first. On a hit
                        // it leaves index on the last word of the run, so the next state reads the
                        // word that follows.
                        GameModifierCategory newCategory = GetCategory(words);
                        if (newCategory != null)
                        {
                            category = newCategory;
                            return Parse(words, InterpreterState.CATEGORY, apply);
                        }
                        GameModifierRow newRow = GetRow(words);
                        if (newRow != null)
                        {
                            row = newRow;
                            return Parse(words, InterpreterState.ROW, apply);
                        }
                        CategoryPreset newPreset = GetCategoryPreset(words);
                        if (newPreset != null)
                        {
                            categoryPreset = newPreset;
                            return Parse(words, InterpreterState.CATEGORY_PRESET, apply);
                        }
                    }
                }
                return Error("Command Not Recognised", InterpreterState.FAIL);
                
            // Every word after the preset is read as a player filter, so "PG <category> <preset>
            // p12" targets players 1 and 2 where the category allows it. Running out of words
            // triggers Apply.
            case InterpreterState.CATEGORY_PRESET:
                if (categoryPreset != null)
                {
                    if (word == null)
                    {
                        return Apply(categoryPreset, apply);
                    }
                    GetPlayerFilter(words);
                    return Parse(words, state, apply);
                }
                return Error("Category Preset Not Recognised", InterpreterState.FAIL);
                
            case InterpreterState.CATEGORY:
                if (category != null)
                {
                    // The change-window check comes first, so even "PG <category> help" fails for
                    // a category that cannot be changed right now.
                    if (!ValidToChange(category))
                    {
                        return Error("Cannot change " + category._GoName + " right now", InterpreterState.FAIL);
                    }
                    if (word == null)
                    {
                        return Error("No Row or Preset Given", InterpreterState.FAIL);
                    }
                    if (GetHelp(word))
                    {
                        return Help(category);
                    }
                    // A row name is tried before DEFAULT, RANDOM and preset names, so a row with
                    // the same name as a preset wins.
                    GameModifierRow newRow = GetRow(words, category);
                    if (newRow != null)
                    {
                        row = newRow;
                        return Parse(words, InterpreterState.ROW, apply);
                    }
                    CategoryPreset newCategoryPreset = null;
                    // DEFAULT and RANDOM resolve to a concrete preset here. RANDOM only counts
                    // when the category offers one; otherwise the word is looked up as a preset
                    // name.
                    if (match(word, DEFAULT))
                    {
                        defaultModifierSelected = true;
                        newCategoryPreset = category.GetDefaultPreset();
                    
                    }
                    else if (match(word, RANDOM) && category.HasRandom())
                    {
                        randomModifierSelected = true;
                        newCategoryPreset = category.GetRandomPreset(GameModifierRow.RandomMode.RandomPerRound);
                    }
                    else
                    {
                        newCategoryPreset = GetCategoryPreset(words, category);
                    }
                    if (newCategoryPreset != null)
                    {
                        categoryPreset = newCategoryPreset;
                        return Parse(words, InterpreterState.CATEGORY_PRESET, apply);
                    }
                    return Error("Row or Preset Not Found In Category", InterpreterState.FAIL);
                }
                return Error("Category Not Recognised", InterpreterState.FAIL);
            case InterpreterState.ROW:
                if (row != null)
                {
                    if (!ValidToChange(row))
                    {
                        return Error("Cannot change " + row._GoName + " right now", InterpreterState.FAIL);
                    }
                    if (word == null)
                    {
                        return Error("No Value Given", InterpreterState.FAIL);
                    }
                    
                    // "help" after a row whispers its values, and for sliders their numbers and
                    // the slider range.
                    if (GetHelp(word))
                    {
                        return Help(row);
                    }
                    // This local shadows the field, and the field is assigned only when a modifier
                    // is found.
                    GameModifier modifier = null;
                    if (match(word, DEFAULT))
                    {
                        defaultModifierSelected = true;
                        modifier = row.defaultModifier;

                    }
                    else if (match(word, RANDOM) && !row.excludeFromRandom)
                    {
                        // RANDOM leaves the modifier null and is handled by the random branch of
                        // the MODIFIER state. In a row excluded from random, the word is looked up
                        // as a value name instead.
                        randomModifierSelected = true;
                        modifier = null;
                    }
                    else
                    {
                        modifier = GetModifier(words, row);
                    }
                    if (modifier != null)
                    {
                        this.modifier = modifier;
                        return Parse(words, InterpreterState.MODIFIER, apply);
                    }
                    else
                    {
                        
                        if (randomModifierSelected)
                        {
                            // Clearing the field matters because MODIFIER checks it before the
                            // random flag; otherwise a modifier left from an earlier message would
                            // be applied.
                            this.modifier = null;
                            return Parse(words, InterpreterState.MODIFIER, apply);
                        }
                        else if (row.isSlider)
                        {
                            // Steps back so that SLIDER_VALUE, which increments first, rereads
                            // this word as the number. In "PG ball size 25", "25" fails as a value
                            // name and is then checked against the slider range.
                            index--;
                            return Parse(words, InterpreterState.SLIDER_VALUE, apply);
                        }
                        else
                        {
                            return Error("Modifier Not Found", InterpreterState.FAIL);
                        }
                    }
                }
                return Error("Modifier Not Recognised", InterpreterState.FAIL);
            case InterpreterState.MODIFIER:
                // Once a value is found, every remaining word is read as a player filter, and the
                // end of the words applies the value or records the vote.
                if (modifier != null)
                {
                    if (!ValidToChange(modifier))
                    {
                        return Error("Cannot change " + (string)modifier.info.name + "!", InterpreterState.FAIL);
                    }
                    if (word == null)
                    {
                        return Apply(modifier, apply);
                    }
                    GetPlayerFilter(words);
                    return Parse(words, state, apply);
                }
                

                // The random path checks the row instead, since no modifier was chosen.
                if (randomModifierSelected)
                {
                    if (!ValidToChange(row))
                    {
                        return Error("Cannot change " + row._GoName + " right now!", InterpreterState.FAIL);
                    }
                    if (word == null)
                    {

                        return Apply(row, GameModifierRow.RandomMode.RandomPerRound, apply);
                    }
                    GetPlayerFilter(words);
                    return Parse(words, state, apply);
                }
                return Error("Modifier Not Recognised", InterpreterState.FAIL);
            case InterpreterState.SLIDER_VALUE:
                if (row != null)
                {
                    if (!ValidToChange(row))
                    {
                        return Error("Cannot change " + row._GoName + " right now!", InterpreterState.FAIL);
                    }
                    if (word == null)
                    {
                        if (sliderValue != float.NegativeInfinity)
                        {
                            return Apply(sliderValue, row, apply);
                        }
                        else
                        {
                            return Error("Invalid number", InterpreterState.FAIL);
                        }
                    }
                    // Only the first word after the row is taken as the number, and it must lie
                    // within minSliderValue to maxSliderValue inclusive. Later words are player
                    // filters. With a range of 1 to 50, "60" fails with "Invalid number".
                    if (sliderValue == float.NegativeInfinity)
                    {
                        float newSliderValue = GetCurrentNumber(words);
                        if (newSliderValue != float.NegativeInfinity)
                        {
                            if (newSliderValue >= row.minSliderValue && newSliderValue <= row.maxSliderValue)
                            {
                                sliderValue = newSliderValue;
                                return Parse(words, state, apply);
                            }
                            else
                            {
                                return Error("Invalid number", InterpreterState.FAIL);
                            }
                        }
                        else
                        {
                            return Error("Invalid number", InterpreterState.FAIL);
                        }
                    }
                    GetPlayerFilter(words);
                    return Parse(words, state, apply);
                }
                return Error("Invalid value", InterpreterState.FAIL);

            case InterpreterState.VOTE_NUMBER:
                // The word after the vote keyword is the choice number. The cast truncates
                // fractions, so "2.7" votes for choice 2.
                float vote = GetCurrentNumber(words);
                return VoteFor(user, (int)vote);
            case InterpreterState.SECONDED:
                // The optional next word names the viewer whose vote is being seconded.
                return Seconded(user, word);
            case InterpreterState.SKY_JUNK:
                // Without a number one piece drops; "PG junk 3" drops three.
                number = GetCurrentNumber(words);
                return SkyJunk(float.IsNegativeInfinity(number) ? 1 : (int)number);

            case InterpreterState.SWAP_PLAYERS_FIRST_PLAYER:
                // "PG swap" swaps two random players, and so does "PG swap players", since
                // "players" is not a number. "PG swap 2" pairs player 2 with a random other
                // player, and "PG swap 1 3" swaps players 1 and 3.
                number = GetCurrentNumber(words);
                if (float.IsNegativeInfinity(number))
                {
                    return Swap();
                }
                // Kept in a field so that the next Parse call can pass it to Swap.
                swapPlayer1 = (int)number;
                return Parse(words, InterpreterState.SWAP_PLAYERS_SECOND_PLAYER, apply);
            case InterpreterState.SWAP_PLAYERS_SECOND_PLAYER:
                number = GetCurrentNumber(words);
                if (float.IsNegativeInfinity(number))
                {
                    return Swap(swapPlayer1);
                }
                return Swap(swapPlayer1, (int)number);

            // The remaining states, FAIL included, return FAIL at the end of the words and
            // otherwise return themselves. GetMessage treats anything other than FAIL as handled.
            default:
                if (word == null)
                {
                    return InterpreterState.FAIL;
                }
                return state;
            case InterpreterState.END:
                return state;
        }
        
    }

    /// <summary>
    /// Final step of a parse without apply. Commands from the user "CompanionApp" skip voting and
    /// are announced and applied at once; any other user adds a vote for the whole message text.
    /// </summary>
    private InterpreterState Vote()
    {
        if (user == "CompanionApp")
        {
            UnitySingleton<TwitchCanvas>.instance.AddLine("" + HumanReadableCommand(lastMessage) + ".");
            // ParseAndApply resets index and the filter. That does no harm here, because this
            // parse chain only returns END afterwards.
            ParseAndApply(lastMessage);
            return InterpreterState.END;
        }
        else
        {
            AddVote(lastMessage, user, false);
            return InterpreterState.END;
        }
    }

    private GameModifierCategory GetCategory(string[] words)
    {
        return match<GameModifierCategory>(words, categoryLookup);
    }

    private GameModifierRow GetRow(string[] words)
    {
        return match<GameModifierRow>(words, rowLookup);
    }

    /// <summary>
    /// A global hit is returned even when it belongs to another category. Only on a miss are this
    /// category's rows compared by name and alternative names.
    /// </summary>
    private GameModifierRow GetRow(string[] words, GameModifierCategory c)
    {
        // Check general if they specify the category
        GameModifierRow row = match<GameModifierRow>(words, rowLookup);
        if (row != null) { return row; }
        // Fallback: Check in category if they don't specify category (may not be ideal as name.contains)
        for (int i = 0; i < c.modifiers.Length; i++)
        {
            GameModifierRow item = c.modifiers[i];
            if (match(words, item.name) || match(words, item.alternativeNames))
            {
                return item;
            }
        }
        return null;
    }

    private CategoryPreset GetCategoryPreset(string[] words)
    {
        return match<CategoryPreset>(words, categoryPresetLookup);
    }

    /// <summary>
    /// Unlike GetRow, a global hit from another category is discarded before the search falls back
    /// to this category's own presets.
    /// </summary>
    private CategoryPreset GetCategoryPreset(string[] words, GameModifierCategory c)
    {
        // Check general if they specify the category
        CategoryPreset preset = match<CategoryPreset>(words, categoryPresetLookup);
        if (c != null && preset != null)
        {
            if (preset.category != c)
            {
                preset = null;
            }
        }
        if (preset != null) { return preset; }
        // Fallback: Check in category if they don't specify category (may not be ideal as name.contains)
        for (int i = 0; i < c.presets.Length; i++)
        {
            CategoryPreset item = c.presets[i];
            if (match(words, item.name) || match(words, item.alternativeNames))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Scoped the same way as GetCategoryPreset. The fallback compares each value's display name,
    /// its own name and its alternative names, and skips entries without info.
    /// </summary>
    private GameModifier GetModifier(string[] words, GameModifierRow row)
    {
        GameModifier mod = match<GameModifier>(words, modifierLookup);
        if (row != null && mod != null)
        {
            if (mod.row != row)
            {
                mod = null;
            }
        }
        if (mod != null) { return mod; }
        for (int i = 0; i < row.modifiers.Length; i++)
        {
            GameModifier item = row.modifiers[i];
            if (item.info != null)
            {
                if (match(words, (string)item.info.name) || match(words, item.name) || match(words, item.alternativeNames))
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the word at index without moving it. NegativeInfinity means there is no word or no
    /// number.
    /// </summary>
    private float GetCurrentNumber(string[] words)
    {
        if (index < words.Length)
        {
            if (float.TryParse(words[index], out float value))
            {
                return value;
            }
        }
        return float.NegativeInfinity;
    }

    /// <summary>
    /// Every digit from 1 to 4 in the word marks that player, and other characters are ignored.
    /// Marks add up across words: "p13" and "player1 player3" both select players 1 and 3, "12"
    /// selects players 1 and 2, and "5" selects no one.
    /// </summary>
    private void GetPlayerFilter(string[] words)
    {
        string word = words[index];
        // Legacy: Added player
        word = word.Replace("player", "");
        for (int i = 0; i < word.Length; i++)
        {
            char character = word[i];
            if (character == 'p') { continue; } // Legacy: Added player
            if (int.TryParse(character.ToString(), out int result))
            {
                if (result > 0 && result <= 4)
                {
                    useFilter = true;
                    applyToPlayersFilter[result - 1] = true;
                }
            }
        }
    }

    /// <summary>
    /// Both "help" and "?" count as a request for help.
    /// </summary>
    private bool GetHelp(string word)
    {
        return match(word, "help") || match(word, "?");
    }

    /// <summary>
    /// Without apply the command becomes a vote. With apply, the filter is used only if the
    /// category can be set per player; otherwise the preset goes to the world or to all players,
    /// even when players were named. The shared XMBRow status is set to InRound and not restored
    /// afterwards.
    /// </summary>
    private InterpreterState Apply(CategoryPreset preset, bool apply)
    {
        if (!apply)
        {
            return Vote();
        }

        if (debug)
        {
            Debug.Log(preset.name);
        }
        XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;

        if (useFilter && preset.category.canBeSetPerPlayer)
        {
            for (int i = 0; i < applyToPlayersFilter.Length; i++)
            {
                if (applyToPlayersFilter[i])
                {
                    preset.Apply(i, false, XMBRow.instance.currentChangableStatus, true);
                }
            }
        }
        else
        {
            preset.ApplyToWorldOrAllPlayers(XMBRow.instance.currentChangableStatus, true);
        }
        return Success();
    }

    /// <summary>
    /// The filter counts only when the modifier's row uses per-player settings; otherwise the
    /// modifier is set for every selection.
    /// </summary>
    private InterpreterState Apply(GameModifier modifier, bool apply)
    {
        if (!apply)
        {
            return Vote();
        }

        if (debug)
        {
            Debug.Log(modifier.info.name);
        }
        if (useFilter && modifier.row.usesPerPlayerSettings)
        {
            for (int i = 0; i < applyToPlayersFilter.Length; i++)
            {
                if (applyToPlayersFilter[i])
                {
                    XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
                    modifier.row.SetSelectionToModifier(i, modifier, XMBRow.instance.currentChangableStatus);
                }
            }
        }
        else
        {
            XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
            modifier.row.SetSelectionsToModifier(modifier, XMBRow.instance.currentChangableStatus);
        }
        return Success();
    }

    /// <summary>
    /// Picks a random value for the row, per filtered player or for all players, using the given
    /// random mode.
    /// </summary>
    private InterpreterState Apply(GameModifierRow row, GameModifierRow.RandomMode random, bool apply)
    {
        if (!apply)
        {
            return Vote();
        }

        if (debug)
        {
            Debug.Log(row.name);
        }
        if (useFilter && row.usesPerPlayerSettings)
        {
            for (int i = 0; i < applyToPlayersFilter.Length; i++)
            {
                if (applyToPlayersFilter[i])
                {
                    XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
                    row.SetSelectionToRandom(i, random, XMBRow.instance.currentChangableStatus);
                }
            }
        }
        else
        {
            XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
            row.SetSelectionsToRandomMode(random, XMBRow.instance.currentChangableStatus);
        }
        return Success();
    }

    /// <summary>
    /// A row that is not a slider changes nothing but still reports success. The column receives
    /// the value before each per-player apply.
    /// </summary>
    private InterpreterState Apply(float sliderValue, GameModifierRow row, bool apply)
    {
        if (!apply)
        {
            return Vote();
        }

        if (debug)
        {
            Debug.Log(row.name);
        }
        if (row.isSlider)
        {
            if (useFilter && row.usesPerPlayerSettings)
            {
                for (int i = 0; i < applyToPlayersFilter.Length; i++)
                {
                    if (applyToPlayersFilter[i])
                    {
                        ModifierColumn mc = (row.column as ModifierColumn);
                        mc.SetSliderValue(sliderValue);
                        XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
                        mc.ApplySliderValue(i, XMBRow.instance.currentChangableStatus);
                    }
                }
            }
            else
            {
                ModifierColumn mc = (row.column as ModifierColumn);
                mc.SetSliderValue(sliderValue);
                XMBRow.instance.currentChangableStatus = GameModifierRow.Changable.InRound;
                mc.ApplySliderValueToAll(XMBRow.instance.currentChangableStatus);
            }
        }
        return Success();
    }

    /// <summary>
    /// The text is whispered to the sender only, and END keeps the command from being echoed.
    /// </summary>
    private InterpreterState Help(string specificMessage)
    {
        Whisper(specificMessage);
        return QuietSuccess();
    }

    /// <summary>
    /// General usage, whispered for "PG help" or "PG ?".
    /// </summary>
    private InterpreterState Help()
    {
        string message = "--- PARTY GOLF BOT HELP---\nCommand formats:\n\tPG preset <preset name>\n\tPG <category> <category preset>\n\tPG <category> <row> <value>\n\tPG <row> <value>\n\tAdd ? or help for possible options\nExamples:\n\tPG preset fruit salad\n\tPG ball beach ball\n\tPG ball size huge\n\tPG ball size 25\n\tPG powerups type turbo";
        return Help(message);
    }

    /// <summary>
    /// Lists the name of every game preset, one per line.
    /// </summary>
    private InterpreterState Help(GamePresets presets)
    {
        string message = "--  Presets --\n";
        for (int i = 0; i < presets.presets.Count; i++)
        {
            GamePreset preset = presets.presets[i];
            message += (string)preset.name + "\n";
        }
        return Help(message);
    }

    /// <summary>
    /// Lists the category's presets and then its rows, which are the words CATEGORY accepts after
    /// the category name.
    /// </summary>
    private InterpreterState Help(GameModifierCategory c)
    {
        string message = "-- " + c.name + " Presets --\n";
        for (int i = 0; i < c.presets.Length; i++)
        {
            CategoryPreset preset = c.presets[i];
            message += preset.name + "\n";
        }
        message += "\n-- " + c.name + " Rows--\n";
        for (int i = 0; i < c.modifiers.Length; i++)
        {
            GameModifierRow row = c.modifiers[i];
            message += row.name + "\n";
        }
        return Help(message);
    }

    /// <summary>
    /// For slider rows each value shows its number, followed by the allowed range.
    /// </summary>
    private InterpreterState Help(GameModifierRow row)
    {
        string message = "-- " + row.name + " Values --\n";
        for (int i = 0; i < row.modifiers.Length; i++)
        {
            GameModifier mod = row.modifiers[i];
            message += (string)mod.info.name;
            if (row.isSlider)
            {
                message += "(" + (mod as GameModifierSlidable).GetValue() + ")";
            }
            message += "\n";
        }
        if (row.isSlider)
        {
            message += " Slider " + row.minSliderValue + " to " + row.maxSliderValue;
        }
        return Help(message);
    }

    // Checking valid to change
    private bool ValidToChange(GameModifierCategory c)
    {
        // Not excluded from twitch and is either changable in round (only in round) OR changable between rounds (twitch should always be applicationtime.nextround in or after round)
        return !c.excludeFromTwitchEntirely && (c.changableAt == GameModifierRow.Changable.InRound || (c.changableAt == GameModifierRow.Changable.BetweenRounds && applicationTime == ApplicationTime.NextRound));
    }

    /// <summary>
    /// A row is open only if its category is open and the row itself is not excluded.
    /// </summary>
    private bool ValidToChange (GameModifierRow r)
    {
        return ValidToChange(r.category) && !r.excludeFromTwitchEntirely;
    }

    /// <summary>
    /// A modifier follows its row's rules.
    /// </summary>
    private bool ValidToChange(GameModifier m)
    {
        return ValidToChange(m.row);
    }

    /// <summary>
    /// Ends the parse without touching lastErrorMessage.
    /// </summary>
    private InterpreterState QuietSuccess()
    {
        return InterpreterState.END;
    }

    /// <summary>
    /// Also stores message in lastErrorMessage, which GetMessage logs only on FAIL; overrideState
    /// lets a caller report a different state.
    /// </summary>
    private InterpreterState Success(string message = "", InterpreterState overrideState = InterpreterState.END)
    {
        lastErrorMessage = message;
        return overrideState;
    }

    /// <summary>
    /// Records why the parse stopped and returns FAIL unless told otherwise.
    /// </summary>
    private InterpreterState Error(string message, InterpreterState overrideState = InterpreterState.FAIL)
    {
        lastErrorMessage = message;
        return overrideState;
    }

    /// <summary>
    /// Private reply to the user of the current message.
    /// </summary>
    private void Whisper(string message)
    {
        UnitySingleton<TwitchReader>.instance.Whisper(message, user);
    }

    /// <summary>
    /// Expects a word that is already normalized, to match how CacheLookups stores the keys.
    /// </summary>
    private Macro GetMacro (string macro)
    {
        if (macroLookup.ContainsKey(macro))
        {
            return macroLookup[macro];
        }
        return null;
    }

    /// <summary>
    /// The order decides which object owns a shared key: categories come first, then within each
    /// category its presets, then each row followed by its values. Game presets go into their own
    /// dictionary.
    /// </summary>
    private void CacheLookups()
    {
        macroLookup = new Dictionary<string, Macro>();
        for (int i = 0; i < macros.Count; i++)
        {
            macroLookup.Add(normaliseWord(macros[i].macro), macros[i]);
        }
        categoryLookup = new Dictionary<string, GameModifierCategory>();
        categoryPresetLookup = new Dictionary<string, CategoryPreset>();
        rowLookup = new Dictionary<string, GameModifierRow>();
        modifierLookup = new Dictionary<string, GameModifier>();
        for (int i = 0; i < GameModifierTable.instance.categories.Length; i++)
        {
            GameModifierCategory c = GameModifierTable.instance.categories[i];
            AddLookup(c.name.ToString(), c);
            AddLookup(c.alternativeNames, c);
            for (int j = 0; j < c.presets.Length; j ++)
            {
                CategoryPreset p = c.presets[j];
                AddLookup(p.name.ToString(), p);
                AddLookup(p.alternativeNames, p);
            }
            for (int j = 0; j < c.modifiers.Length; j++)
            {
                GameModifierRow r = c.modifiers[j];
                AddLookup(r.name.ToString(), r);
                AddLookup(r.alternativeNames, r);
                for (int k = 0; k < r.modifiers.Length; k++)
                {
                    GameModifier m = r.modifiers[k];
                    AddLookup((string)m.info.name, m);
                    AddLookup(m.alternativeNames, m);
                }
            }
        }

        presetsLookup = new Dictionary<string, GamePreset>();
        for (int i = 0; i < UnitySingleton<GamePresets>.instance.presets.Count; i++)
        {
            GamePreset p = UnitySingleton<GamePresets>.instance.presets[i];
            AddLookup((string)p.name, p);
            AddLookup(p.alternativeNames, p);
        }
    }

    /// <summary>
    /// A key that is already present keeps its first owner. Trailing 's' characters are stripped
    /// and spaces removed, and each variant is registered the same way: "beach balls" adds "beach
    /// balls", "beach ball", "beachball" and "beachballs".
    /// </summary>
    private void AddLookup<T>(string key, T obj, Dictionary<string, T> dict)
    {
        key = normaliseWord(key);
        if (!dict.ContainsKey(key))
        {
            dict.Add(key, obj);
        }
        if (key.EndsWith("s"))
        {
            AddLookup(key.Substring(0, key.Length - 1), obj, dict);
        }
        if (key.IndexOf(' ') > 0)
        {
            key = key.Replace(" ", "");
            AddLookup(key, obj, dict);
        }
    }

    private void AddLookup(string key, GameModifierCategory c)
    {
        AddLookup(key, c, categoryLookup);
    }

    private void AddLookup(string key, GamePreset p)
    {
        AddLookup(key, p, presetsLookup);
    }

    private void AddLookup(string key, CategoryPreset p)
    {
        AddLookup(key, p, categoryPresetLookup);
    }

    private void AddLookup(string key, GameModifierRow p)
    {
        AddLookup(key, p, rowLookup);
    }

    private void AddLookup(string key, GameModifier p)
    {
        AddLookup(key, p, modifierLookup);
    }

    /// <summary>
    /// Null lists are skipped, since alternative names may be unset.
    /// </summary>
    private void AddLookup(string[] key, GameModifierCategory c)
    {
        if (key == null) { return; }
        for (int i = 0; i < key.Length; i++)
        {
            AddLookup(key[i], c);
        }
    }

    private void AddLookup(string[] key, GamePreset p)
    {
        if (key == null) { return; }
        for (int i = 0; i < key.Length; i++)
        {
            AddLookup(key[i], p);
        }
    }

    private void AddLookup(string[] key, CategoryPreset p)
    {
        if (key == null) { return; }
        for (int i = 0; i < key.Length; i++)
        {
            AddLookup(key[i], p);
        }
    }

    private void AddLookup(string[] key, GameModifierRow p)
    {
        if (key == null) { return; }
        for (int i = 0; i < key.Length; i++)
        {
            AddLookup(key[i], p);
        }
    }

    private void AddLookup(string[] key, GameModifier p)
    {
        if (key == null) { return; }
        for (int i = 0; i < key.Length; i++)
        {
            AddLookup(key[i], p);
        }
    }

    // Find the first run of words from the current index that matches a key and move index to its last word
    private T match<T>(string[] words, Dictionary<string, T> dict)
    {
        // Each run joins words[index..i] with single spaces and then normalizes it. For "Beach
        // Ball p1" it tries "beach" and then "beach ball", stopping at the first key found. With
        // no hit it returns null for these classes and leaves index unchanged.
        for (int i = index; i < words.Length; i++)
        {
            string prevCheck = "";
            for (int w = index; w <= i; w++)
            {
                if (w != i)
                {
                    prevCheck += words[w] + " ";
                }
                else
                {
                    prevCheck += words[w];
                }
            }
            prevCheck = normaliseWord(prevCheck);
            if (dict.ContainsKey(prevCheck))
            {
                // Equivalent to setting index to i, the last word of the matched run.
                index += i - index;
                return dict[prevCheck];
            }
        }
        return default(T);
    }

    /// <summary>
    /// Builds command text in the word order Parse expects. Names go in unnormalized because the
    /// lookups normalize them.
    /// </summary>
    public string GenerateCommand(CategoryPreset preset)
    {
        return PREFIX + " " + preset.category.name + " " + preset.name;
    }

    public string GenerateCommand(GameModifier modifier)
    {
        return PREFIX + " " + modifier.row.name + " " + (string)modifier.info.name;
    }

    /// <summary>
    /// Drops up to MAX_SKY_JUNK pieces of sky junk near the track leader during a round, each picked
    /// by the sky junk rows as the timed drops are.
    /// </summary>
    private InterpreterState SkyJunk(int count)
    {
        // Fails unless a SkyjunkController exists with spawn set and a round is running. A
        // negative count drops nothing.
        SkyjunkController skyjunk = FindObjectOfType<SkyjunkController>();
        if (skyjunk == null || !skyjunk.spawn || GameController.instance.state != GameController.State.Round)
        {
            return Error("Cannot drop sky junk right now", InterpreterState.FAIL);
        }
        count = Mathf.Min(count, MAX_SKY_JUNK);
        for (int i = 0; i < count; i++)
        {
            // Each piece rolls its own distance; the integer Random.Range(80, 120) gives 80 to
            // 119.
            skyjunk.SpawnSkyjunk(LevelManager.instance.FindRandomLocationNearCar(GameController.instance.TrackPositionLeader, UnityEngine.Random.Range(80, 120), 1f));
        }
        UnitySingleton<TwitchCanvas>.instance.AddLine("Sky junk dropped!");
        return InterpreterState.END;
    }

    /// <summary>
    /// First player number read by SWAP_PLAYERS_FIRST_PLAYER, 1-based, kept for the next Parse
    /// call.
    /// </summary>
    private int swapPlayer1 = -1;
    /// <summary>
    /// Takes 1-based players, or -1 for a random pick, and converts them to 0-based. Numbers out of
    /// range fail. With no enabled players the random pick yields 0, and the range check then
    /// fails.
    /// </summary>
    private InterpreterState Swap (int player1 = -1, int player2 = -1)
    {
        if (player1 == -1)
        {
            player1 = UnityEngine.Random.Range(0, GameController.instance.playersEnabled.Length);
        }
        else
        {
            player1--;
        }
        if (player2 == -1)
        {
            // Picks until the two players differ. With one enabled player or none, the first pick
            // stands.
            do
            {
                player2 = UnityEngine.Random.Range(0, GameController.instance.playersEnabled.Length);
            } while (player2 == player1 && GameController.instance.playersEnabled.Length > 1);
        }
        else
        {
            player2--;
        }
        // Only the two transform positions are exchanged.
        if (player1 >= 0 && player2 >= 0 && player1 < GameController.instance.playersEnabled.Length && player2 < GameController.instance.playersEnabled.Length)
        {
            UnitySingleton<TwitchCanvas>.instance.AddLine("Two players were swapped!");
            Vector3 temp = GameController.instance.playersEnabled[player1].transform.position;
            GameController.instance.playersEnabled[player1].transform.position = GameController.instance.playersEnabled[player2].transform.position;
            GameController.instance.playersEnabled[player2].transform.position = temp;
            return InterpreterState.END;
        }
        return InterpreterState.FAIL;
    }

    /// <summary>
    /// Inspector entry that maps one chat word to a target. BEGIN follows the first field that is
    /// set, in the order category, row, category preset, modifier.
    /// </summary>
    [Serializable]
    public class Macro
    {
        public string macro;
        public GameModifierCategory category;
        public GameModifierRow row;
        public GamePreset.CategoryPresetSetting.PresetWrapper catgoryPresetWrapper;
        public GamePreset.Setting.ModifierWrapper modifierWrapper;
        public GamePreset preset;
    }
}
