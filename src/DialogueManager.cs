using System.Collections;
using LannoDor;
using Rewired;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The dialogue box. A conversation shows its lines one by one, each typed out, moving on at the UI submit input, and calls back
// at the end. A bark is the prompt of a shop, shrine or NPC: its lines end in a yes/no choice (yes only if the player is able),
// moved along by the submit input (or the caller's ForceSkipText), chosen with the axes, and answered through the callback;
// no closes the box. The end bark is the one line said after a yes; its callback comes once the line is fully shown.
public class DialogueManager : MonoBehaviour
{
    [System.Serializable]
    public struct ConversationLineData
    {
        public string Name;
        [TextArea]
        public string Dialogue;
        public Sprite Picture;
    }

    enum Mode { None, Conversation, OptionBark, EndBark }

    public Text NameText;
    public Text DialogueText;
    public Image Portrait;

    [Header("Yes/No options")]
    public CanvasGroup OptionsCanvas;
    public GameObject YesButton;
    public GameObject NoButton;

    [Tooltip("Characters typed per second")]
    public float textSpeed = 60f;

    Mode mode;
    ConversationLineData[] lines;
    /// <summary>
    /// The lines shown run from the first one given up to lastLine, inclusive.
    /// </summary>
    int curLine, lastLine;
    bool typing, optionsUp, able, yesSelected;
    UnityAction endCallback;
    UnityAction<bool> choiceCallback;
    IEnumerator typeRoutine;

    void Awake()
    {
        HideOptions();
    }

    void Start()
    {
        // The axis events may not exist yet; in that case the choice can't be moved with the axes.
        if (Game_InputManager._HorizontalAxisEvent != null)
        {
            Game_InputManager._HorizontalAxisEvent.AddListener(HorizontalInput);
        }
        if (Game_InputManager._VerticalAxisEvent != null)
        {
            Game_InputManager._VerticalAxisEvent.AddListener(VerticalInput);
        }
    }

    void Update()
    {
        // An end bark fully shown leaves the submit input to its caller, which closes the box
        if (mode == Mode.None || (mode == Mode.EndBark && !typing) || UI_Manager.instance.paused)
        {
            return;
        }

        // The press is reset so it isn't read again.
        if (Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Submit, 0))
        {
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Submit, 0);
            ForceSkipText();
        }
        else if (optionsUp && Game_InputManager.instance.CheckUIActionInput(InputData.UIActions.Cancel, 0))
        {
            Game_InputManager.instance.ResetUIActionInput(InputData.UIActions.Cancel, 0);
            Choose(false);
        }
    }

    // Type is NPCDialogue.DialogueType: Default says the lines from StartIndex on; SingleIteration and RandomLine say that one line.
    public void StartConversation(ConversationLineData[] lines, UnityAction callback = null, int Type = 0, int StartIndex = 0)
    {
        // With no lines, the callback runs at once and the box never opens.
        if (lines == null || lines.Length == 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        int first = Mathf.Clamp(StartIndex, 0, lines.Length - 1);
        endCallback = callback;
        choiceCallback = null;
        Begin(Mode.Conversation, lines, first, Type == 0 ? lines.Length - 1 : first);
    }

    public void StartOptionBark(ConversationLineData[] lines, bool able, UnityAction<bool> callback)
    {
        if (lines == null || lines.Length == 0)
        {
            // An empty bark gets one blank line, so the choice still comes up.
            lines = new ConversationLineData[1];
        }

        this.able = able;
        endCallback = null;
        choiceCallback = callback;
        Begin(Mode.OptionBark, lines, 0, lines.Length - 1);
    }

    public void StartOptionEndBark(ConversationLineData line, UnityAction callback)
    {
        endCallback = callback;
        choiceCallback = null;
        Begin(Mode.EndBark, new ConversationLineData[] { line }, 0, 0);
    }

    public bool InConversation()
    {
        return mode == Mode.Conversation;
    }

    // Finishes the line being typed; else takes the choice on offer; else moves to the next line.
    public void ForceSkipText()
    {
        if (mode == Mode.None)
        {
            return;
        }

        // A press first finishes the typing; only a later press takes the choice or moves on.
        if (typing)
        {
            StopCoroutine(typeRoutine);
            LineShown();
        }
        else if (optionsUp)
        {
            Choose(yesSelected);
        }
        else if (curLine < lastLine)
        {
            ShowLine(curLine + 1);
        }
        else if (mode == Mode.Conversation)
        {
            // Only a conversation closes here, while a bark on its last line waits for a choice or
            // its caller. The callback is taken before StopDialogue clears it and runs with the
            // box closed, so it may open another.
            UnityAction callback = endCallback;
            StopDialogue();
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void StopDialogue()
    {
        if (typing)
        {
            StopCoroutine(typeRoutine);
            typing = false;
        }
        HideOptions();
        mode = Mode.None;
        lines = null;
        endCallback = null;
        choiceCallback = null;
        UI_Manager.instance.ShowDialogueUI(false);
    }

    void Begin(Mode newMode, ConversationLineData[] newLines, int first, int last)
    {
        // Otherwise a line still typing from before would keep writing over the new one.
        if (typing)
        {
            StopCoroutine(typeRoutine);
            typing = false;
        }
        HideOptions();

        mode = newMode;
        lines = newLines;
        lastLine = last;

        UI_Manager.instance.ShowDialogueUI(true);
        ShowLine(first);
    }

    void ShowLine(int lineNum)
    {
        curLine = lineNum;
        NameText.text = lines[curLine].Name ?? string.Empty;
        if (Portrait != null)
        {
            Portrait.sprite = lines[curLine].Picture;
        }

        string text = lines[curLine].Dialogue ?? string.Empty;
        // An empty line is shown at once, with no typing.
        if (text.Length == 0)
        {
            LineShown();
            return;
        }

        typeRoutine = TypeLine(text);
        typing = true;
        StartCoroutine(typeRoutine);
    }

    IEnumerator TypeLine(string text)
    {
        float shown = 0;
        // Typing uses unscaled time, so lines keep typing while the game is paused. At 60 a
        // second, half a second shows 30 characters.
        while (shown < text.Length)
        {
            DialogueText.text = text.Substring(0, (int)shown);
            yield return null;
            shown += textSpeed * Time.unscaledDeltaTime;
        }
        LineShown();
    }

    void LineShown()
    {
        typing = false;
        DialogueText.text = lines[curLine].Dialogue ?? string.Empty;

        // If this is not the last line, the next one waits for submit.
        if (curLine < lastLine)
        {
            return;
        }

        if (mode == Mode.OptionBark)
        {
            ShowOptions();
        }
        else if (mode == Mode.EndBark && endCallback != null)
        {
            // Cleared before the call so it runs only once, even if the callback starts another
            // bark.
            UnityAction callback = endCallback;
            endCallback = null;
            callback();
        }
    }

    void Choose(bool yes)
    {
        // Taken first, because StopDialogue clears it. A yes keeps the box open for the end bark;
        // a no closes it before the callback.
        UnityAction<bool> callback = choiceCallback;
        HideOptions();
        if (yes)
        {
            choiceCallback = null;
        }
        else
        {
            StopDialogue();
        }
        if (callback != null)
        {
            callback(yes);
        }
    }

    void ShowOptions()
    {
        optionsUp = true;
        // Yes is selected by default only when the player is able.
        yesSelected = able;
        if (OptionsCanvas != null)
        {
            OptionsCanvas.alpha = 1;
            OptionsCanvas.interactable = true;
            OptionsCanvas.blocksRaycasts = true;
        }
        SelectOption();
    }

    void HideOptions()
    {
        optionsUp = false;
        if (OptionsCanvas != null)
        {
            OptionsCanvas.alpha = 0;
            OptionsCanvas.interactable = false;
            OptionsCanvas.blocksRaycasts = false;
        }
    }

    void SelectOption()
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(yesSelected ? YesButton : NoButton);
        }
    }

    // Left or up picks yes (when able), right or down picks no
    void HorizontalInput(InputActionEventData action)
    {
        if (optionsUp)
        {
            // A player who isn't able can never select yes, and a zero axis value picks no.
            yesSelected = able && action.GetAxis() < 0;
            SelectOption();
        }
    }

    void VerticalInput(InputActionEventData action)
    {
        if (optionsUp)
        {
            yesSelected = able && action.GetAxis() > 0;
            SelectOption();
        }
    }
}
