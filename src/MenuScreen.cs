/*
 * Runs a menu screen that other components fill by subscribing to two events. OnNonScrollViewGUI
 * draws fixed content, OnScrollViewGUI draws inside a vertical scroll view, and both receive a
 * flag saying whether taps count. Scrolling follows touch deltas averaged over a short window, and
 * a touch released after a long drag suppresses taps. A modal dialog opened through the public
 * ShowDialog blocks scrolling and taps until one of its buttons fires, which also hides it. Update
 * moves clouds by wall-clock time, and a bobbing arrow hint shows in the store menu until the
 * player scrolls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    #region Classes
    /// <summary>
    /// The argument is false while a dialog is open or right after a long drag, so handlers should
    /// ignore taps then.
    /// </summary>
    public delegate void MenuScreenEventHandler(bool handleTap);

    [Serializable]
    public class MenuCloud
    {
        public Texture2D image;
        public float speed;
        public Vector2 startingPos;

        /// <summary>
        /// Filled in by Start; pos is in viewport units (0 to 1 across the screen) and DrawClouds
        /// advances it.
        /// </summary>
        [HideInInspector]
        public GUITexture guiTexture;
        [HideInInspector]
        public Vector2 pos;
    }

    [Serializable]
    public class MenuText
    {
        public Font font;
        public Vector2 position;
        public string text;
    }

    [Serializable]
    public class ButtonsSeriesInfo
    {
        public Rect labelRect;
        public float labelBottomPadding;
        public float labelTopPadding;
        public Rect buttonsPadding;
    }

    [Serializable]
    public class DialogParams
    {
        public GUISkin MenuSkin;
        public GUISkin InGameMenu;
        public Font MessageFont;
        public Rect LabelRect;
        public Rect MessageRect;
        public Rect ButtonsRect;
        public Rect FrameRect;
        public Texture2D Background;
        public Texture2D Frame;
    }

    [Serializable]
    public class DialogInfo
    {
        public enum DialogButtonsType
        {
            YesNo,
            Ok
        }

        public string Label;
        public string Message;
        public DialogButtonsType ButtonsType;
        public DialogParams Params;

        public delegate void DialogEventHandler();
        public event DialogEventHandler OnYes;
        public event DialogEventHandler OnNo;
        public event DialogEventHandler OnOk;

        /// <summary>
        /// Multicast handlers run in subscription order. The public ShowDialog adds the caller's
        /// handler before the closing one, so the caller's code runs while the dialog still counts
        /// as shown.
        /// </summary>
        public void YesClicked()
        {
            if (OnYes != null)
                OnYes();
        }
        
        public void NoClicked()
        {
            if (OnNo != null)
                OnNo();
        }
        
        public void OkClicked()
        {
            if (OnOk != null)
                OnOk();
        }
    }
    #endregion

    /// <summary>
    /// Scaled distance from touch start to release above which the touch is treated as a scroll,
    /// not a tap.
    /// </summary>
    const float MoveDelta = 100;

    public event MenuScreenEventHandler OnScrollViewGUI;
    public event MenuScreenEventHandler OnNonScrollViewGUI;

    public GUISkin menuSkin;
    public Texture2D background;
    public List<MenuCloud> clouds;
    public float cloudsSize;
    public MenuText header;
    public Rect scrollViewRect;
    public float scrollHeight;
    public Texture storeArrow;

    DateTime lastCloudsDrawn;
    Vector2 scrollPosition;
    /// <summary>
    /// Sliding window of the last scrollSmoothness touch deltas. ResetDeltas fills it with zeros,
    /// and UpdateDelta keeps its length fixed by appending one entry and dropping the oldest.
    /// </summary>
    List<Vector2> deltas;
    public int scrollSmoothness;
    int scrollTouchId;
    Vector2 scrollTouchStartPos;
    /// <summary>
    /// arrowX stays 0 and arrowY is the hint's base height; arrowDelta bounces between about 0 and
    /// 100, and arrowUpDown gives the direction of each step.
    /// </summary>
    float arrowX;
    float arrowY = 65;

    float arrowDelta = 1;
    float arrowUpDown = 1;

    Vector2 SmoothDelta
    {
        get
        {
            // Mean of the window: with four entries (0,0), (0,0), (0,8) and (0,12), the result is
            // (0,5). scrollSmoothness must be positive, or the division is by zero.
            return deltas.Aggregate(Vector2.zero, (current, delta) => current + delta) / deltas.Count;
        }
    }

    public DialogParams dialogParams;
    DialogInfo dialogInfo;
    bool IsDialogShown { get; set; }

    #region UI Helpers
    /// <summary>
    /// Creates a child GameObject at a local position under guiParent. When no inset is passed,
    /// pixelInset is a zero rect, so the texture is sized only by the transform's scale.
    /// </summary>
    public static GUITexture CreateGuiTexture(string name, Transform guiParent, Vector3 pos, Texture2D texture,
        Rect? pixelInset = null)
    {
        GameObject buttonGameObject = new GameObject(name);
        buttonGameObject.transform.parent = guiParent;
        buttonGameObject.transform.localPosition = pos;

        GUITexture guiTexture = buttonGameObject.AddComponent<GUITexture>();
        guiTexture.texture = texture;
        guiTexture.pixelInset = pixelInset.HasValue ? pixelInset.Value : new Rect(0, 0, 0, 0);
        return guiTexture;
    }

    /// <summary>
    /// Creates centered black text at a fixed size of 35 under guiParent.
    /// </summary>
    static GUIText CreateGuiText(string name, Transform guiParent, Vector3 pos, Font font, string content)
    {
        GameObject textGameObject = new GameObject(name);
        textGameObject.transform.parent = guiParent;
        textGameObject.transform.localPosition = pos;

        GUIText guiText = textGameObject.AddComponent<GUIText>();
        guiText.font = font;
        guiText.fontSize = 35;
        guiText.material.color = new Color(0, 0, 0);
        guiText.text = content;
        guiText.anchor = TextAnchor.MiddleCenter;
        return guiText;
    }
    #endregion
    #region MonoBehaviour

    void Start()
    {
        // Overwrites any dialogParams set in the inspector. Each asset is loaded from Resources by
        // name, and the as-casts yield null when an asset is missing or of the wrong type.
        dialogParams = new DialogParams
                           {
                               MenuSkin = Resources.Load("DM_GUI_Menu_Skin") as GUISkin,
                               InGameMenu = Resources.Load("DM_GUI_In-Game_Menu_Skin") as GUISkin,
                               LabelRect = new Rect(0, 100, 260, 50),
                               MessageRect = new Rect(10, 145, 180, 100),
                               ButtonsRect = new Rect(45, 260, 60, 45),
                               FrameRect = new Rect(0, 70, Screen.width + 1500, 300),
                               Background = Resources.Load("none") as Texture2D,
                               Frame = Resources.Load("popup-bg-black") as Texture2D
                           };

        // background guiTexture, which will be displayed last
        CreateGuiTexture("Background", transform, new Vector3(0.5f, 0.5f, 0), background);

        foreach (MenuCloud cloud in clouds)
        {
            cloud.pos = cloud.startingPos;
            cloud.guiTexture = CreateGuiTexture("Cloud", transform, Vector3.zero, cloud.image);
            // Dividing the height by the screen's height/width ratio keeps clouds in proportion on
            // non-square screens. On 1024x768 the ratio is 0.75, so the y scale is the image
            // height times cloudsSize divided by 0.75.
            cloud.guiTexture.transform.localScale = new Vector3(cloud.image.width * cloudsSize,
                                                                cloud.image.height * cloudsSize /
                                                                (Screen.height / (float)Screen.width), 1);
        }

        ResetCloudsDeltaTime();

        scrollPosition = Vector2.zero;
        ResetDeltas();
    }

    /// <summary>
    /// Makes the next DrawClouds measure from now, so time spent elsewhere does not jump the clouds
    /// forward.
    /// </summary>
    public void ResetCloudsDeltaTime()
    {
        lastCloudsDrawn = DateTime.Now;
    }

    void Update()
    {
        DrawClouds();
    }

    void DrawClouds()
    {
        // Seconds since the previous draw, measured with DateTime.Now, not frame time.
        float delta = (float)((DateTime.Now - lastCloudsDrawn).TotalMilliseconds / 1000);
        foreach (MenuCloud cloud in clouds)
        {
            cloud.pos += new Vector2(cloud.speed * delta, 0);
            // Clouds leave past 1.2 and re-enter at -0.2, fully offscreen on both sides, at their
            // starting height. At speed 0.1 one lap takes 14 seconds.
            if (cloud.pos.x >= 1.2f)
                cloud.pos = new Vector2(-0.2f, cloud.startingPos.y);
            cloud.guiTexture.transform.localPosition = new Vector3(cloud.pos.x, cloud.pos.y, 1);
            // Clouds are hidden during level loads, when the main menu shows only its loading
            // label.
            cloud.guiTexture.transform.gameObject.SetActive(!Application.isLoadingLevel);
        }

        lastCloudsDrawn = DateTime.Now;
    }

    public static void DisplayListPair(Dictionary<string, string> lists, GUISkin skin, Font fontRight, Font fontLeft,
                                       Rect rect, Vector2 padding)
    {
        GUI.skin = skin;
        // Keys are yellow, size 40, right-aligned; values are white, size 36, left-aligned. Both
        // styles use fontLeft.
        GUIStyle boldStyle = new GUIStyle { font = fontLeft, fontSize = 40, alignment = TextAnchor.MiddleRight, normal = { textColor = Color.yellow } },
                 normalStyle = new GUIStyle { font = fontLeft, fontSize = 36, alignment = TextAnchor.MiddleLeft, normal = { textColor = Color.white } };
        float displayY = 0;
        foreach (KeyValuePair<string, string> keyValue in lists)
        {
            // Key and value each take half of rect.width and are pushed apart by padding.x / 2 on
            // each side of rect.x, so they meet around a central gap. Each row moves down by
            // padding.y.
            GUI.Label(
                Tools.ScaledRect(rect.x - padding.x / 2, rect.y + displayY, rect.width / 2,
                                 rect.height), keyValue.Key, boldStyle);
            GUI.Label(
                Tools.ScaledRect(rect.x + padding.x / 2, rect.y + displayY, rect.width / 2,
                                 rect.height), keyValue.Value, normalStyle);
            displayY += padding.y;
        }
    }

    public static void DisplayListPairTopBottom(Dictionary<string, string> lists, GUISkin skin, Font fontRight, Font fontLeft,
                                     Rect rect, Vector2 padding)
    {
        GUI.skin = skin;
        GUIStyle boldStyle = new GUIStyle { font = fontLeft, fontSize = 40, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.yellow } },
                 normalStyle = new GUIStyle { font = fontLeft, fontSize = 36, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };
        float displayY = 0;
        foreach (KeyValuePair<string, string> keyValue in lists)
        {
            // Key above value, both centered at x 0, with the value one rect.height lower.
            // padding.y must be at least twice rect.height to keep rows from overlapping.
            GUI.Label(
                Tools.ScaledRect(0, rect.y + displayY, rect.width / 2,
                                 rect.height), keyValue.Key, boldStyle);
            GUI.Label(
                Tools.ScaledRect(0, rect.y + displayY + rect.height, rect.width / 2,
                                 rect.height), keyValue.Value, normalStyle);
            displayY += padding.y;
        }
    }

    void ResetDeltas()
    {
        deltas = new List<Vector2>();
        // Uses != as the loop test, so scrollSmoothness is expected to be zero or more.
        for (int i = 0; i != scrollSmoothness; i++)
            deltas.Add(Vector2.zero);
    }

    void UpdateDelta(Vector2 delta)
    {
        // Appending before removing keeps the count constant even when the window holds a single
        // entry.
        deltas.Add(delta);
        deltas.RemoveAt(0);
    }

    /// <summary>
    /// When a dialog is open it is drawn both before and after the other content; the second pass
    /// puts it over the scroll view.
    /// </summary>
    void OnGUI()
    {
        if (IsDialogShown)
            ShowDialog();
        

        if (OnNonScrollViewGUI != null)
            OnNonScrollViewGUI(!IsDialogShown);

        if (OnScrollViewGUI != null)
        {
            GUI.skin = menuSkin;

            Rect rect = Tools.ScaledRect(scrollViewRect.x, scrollViewRect.y, scrollViewRect.width, scrollViewRect.height);
            // Widens the view by the scrollbar's width and shifts it left by half of that, so the
            // content area keeps its scaled width and stays centered.
            rect.width += GUI.skin.verticalScrollbar.fixedWidth + 1;
            rect.x -= GUI.skin.verticalScrollbar.fixedWidth / 2;

                #region Updating scroll position
            if (!IsDialogShown)
            {
                // The start position is kept for the drag-distance test that decides handleTap.
                if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
                    scrollTouchStartPos = Input.touches[0].position;

                // Only a moving first touch inside the view feeds the window. Otherwise a zero is
                // pushed, so scrolling eases to a stop over scrollSmoothness pushes. OnGUI runs
                // once per GUI event, so a push happens per event, not per frame.
                if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved &&
                    Tools.IsInsideRect(Input.touches[0].position, rect))
                {
                    UpdateDelta(Input.touches[0].deltaPosition);
                     
                }
                else UpdateDelta(Vector2.zero);

                // Dragging up gives a positive y delta and raises scrollPosition.y.
                scrollPosition += SmoothDelta / Tools.ScreenHeightCoefficient;
                
            }

                #endregion
            // scroll view
            scrollPosition = GUI.BeginScrollView(
                rect, scrollPosition, Tools.ScaledRect(0, 0, scrollViewRect.width, scrollHeight), false, true);
            // taps are handled unless a touch was released after dragging farther than MoveDelta
            bool handleTap = !(Input.touchCount > 0 &&
                               (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) &&
                               Tools.ScaleScalar((Input.touches[0].position - scrollTouchStartPos).magnitude) > MoveDelta) &&
                             !IsDialogShown;
            // Subscribers draw inside the scroll view's coordinate space.
            OnScrollViewGUI(handleTap);
            GUI.EndScrollView();
        }
        if (IsDialogShown)
            ShowDialog();
        
        // H and S keys set and clear the flag that hides the store arrow hint.
        if(Input.GetKeyDown (KeyCode.H))
		{
			PlayerPrefs.SetInt("StoreArrow", 1);
		}
		if(Input.GetKeyDown (KeyCode.S))
		{
			PlayerPrefs.SetInt("StoreArrow", 0);
		}
		// The hint shows only in the store menu, before the flag has been set.
		if (SelectModeSceneController.Instance != null && SelectModeSceneController.Instance.CurrentType == SelectModeSceneController.UIType.StoreMenu && PlayerPrefs.GetInt("StoreArrow", 0) != 1)
        {
            // Any noticeable smoothed vertical scroll sets the flag, so the hint is not shown
            // again after this pass.
            if (Mathf.Abs(SmoothDelta.y) > 0.01f)
            {
                PlayerPrefs.SetInt("StoreArrow", 1);
            }
            
            int previousDepth = GUI.depth;
            GUI.depth = 1;
            
            // arrowDelta climbs by 1 per pass until it passes 100, then falls until it drops below
            // 0. Dividing by 8 turns this into a bounce of about 12 units.
            if (arrowDelta >= 100 || arrowDelta < 0)
            {
                arrowUpDown *= -1;
            }
            arrowDelta += arrowUpDown;
            
            // GUI.depth is raised to 1 for this draw and then restored, so later GUI is
            // unaffected.
            GUI.DrawTexture(Tools.ScaleRect(new Rect(arrowX, arrowY + arrowDelta/8, 100, 100), true, true), Resources.Load("menuStoreArrow")as Texture);
            GUI.depth = previousDepth;
        }
    }

    #endregion

    #region Buttons lists
    /// <summary>
    /// Draws a title and a list of buttons and returns the vertical space used, so callers can
    /// stack several series.
    /// </summary>
    public float DisplayButtonsSeries(string label, List<MenuListButton> buttons, ButtonsSeriesInfo info, bool handleTap)
    {
        GUIStyle titleStyle = new GUIStyle { font = this.header.font, fontSize = 50, alignment = TextAnchor.MiddleCenter, normal = { textColor = new Color(1, 0.85f, 0) } };
        GUI.Label(Tools.ScaleRect(info.labelRect), label, titleStyle);

        float currentY = info.labelBottomPadding;
        foreach (MenuListButton button in buttons)
        {
            button.DisplayButton(currentY, handleTap);
            currentY += info.buttonsPadding.height;
            if (button.IsChecked)
                currentY += button.CheckedInfo.backgroundRect.height - button.Info.backgroundRect.height;
        }
        // Drops the spacing added after the last button. With labelBottomPadding 80, spacing 120
        // and three buttons, the middle one checked and 80 taller, currentY ends at 520 and the
        // result is 400 plus labelTopPadding.
        return currentY - info.buttonsPadding.height + info.labelTopPadding;
    }
    #endregion

    #region Dialog
    public void ShowDialog(string label, string message, DialogInfo.DialogButtonsType buttonsType,
                           DialogInfo.DialogEventHandler onYes, DialogInfo.DialogEventHandler onNo,
                           DialogInfo.DialogEventHandler onOk)
    {
        // A second call while a dialog is open is ignored, along with its handlers.
        if (IsDialogShown)
            return;

        IsDialogShown = true;

        dialogInfo = new DialogInfo
        {
            Label = label,
            Message = message,
            Params = dialogParams,
            ButtonsType = buttonsType
        };
        // A null handler adds nothing, but each event still gets its closing closure, so every
        // button hides the dialog.
        dialogInfo.OnNo += onNo;
        dialogInfo.OnNo += () => { IsDialogShown = false; };
        dialogInfo.OnYes += onYes;
        dialogInfo.OnYes += () => { IsDialogShown = false; };
        dialogInfo.OnOk += onOk;
        dialogInfo.OnOk += () => { IsDialogShown = false; };
    }

    void ShowDialog()
    {
        // GUI
        GUI.skin = dialogInfo.Params.MenuSkin;

        // background
        GUI.color = new Color(1, 1, 1, .6f);
        // A 60%-alpha label twice the screen size, offset by half a screen, covers the whole view
        // behind the dialog.
        GUI.Label(new Rect(-0.5f * Screen.width, -0.5f * Screen.height, 2 * Screen.width, 2 * Screen.height),
                  dialogInfo.Params.Background, dialogInfo.Params.InGameMenu.button);
        GUI.color = new Color(1, 1, 1, 1);

        // frame
        GUI.Label(Tools.ScaleRect(dialogInfo.Params.FrameRect), dialogInfo.Params.Frame, dialogInfo.Params.InGameMenu.button);

        // label
        GUI.Label(
            Tools.ScaleRect(dialogInfo.Params.LabelRect),
            string.Empty,
            new GUIStyle(GUI.skin.label)
                { alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.black } });

        // message
        GUI.Label(
            Tools.ScaleRect(dialogInfo.Params.MessageRect), dialogInfo.Message,
            new GUIStyle
                {
                    font = dialogInfo.Params.MenuSkin.customStyles[15].font,
                    fontSize = 30,
                    alignment = TextAnchor.MiddleLeft,
                    normal = { textColor = Color.white },
                    wordWrap = true
                });

        // buttons
        if (dialogInfo.ButtonsType == DialogInfo.DialogButtonsType.YesNo)
        {
            // Yes and No use mirrored x offsets, -ButtonsRect.x and +ButtonsRect.x, and custom
            // styles 13 and 14. MenuSkin needs at least 18 custom styles, since 15 and 17 are also
            // read.
            if (AudioController.ButtonSound(
                Tools.ScaledRect(-dialogInfo.Params.ButtonsRect.x, dialogInfo.Params.ButtonsRect.y, dialogInfo.Params.ButtonsRect.width,
                                 dialogInfo.Params.ButtonsRect.height), string.Empty, dialogInfo.Params.MenuSkin.customStyles[13]))
                dialogInfo.YesClicked();

                
            if (AudioController.ButtonSound(
                Tools.ScaledRect(dialogInfo.Params.ButtonsRect.x, dialogInfo.Params.ButtonsRect.y, dialogInfo.Params.ButtonsRect.width,
                                 dialogInfo.Params.ButtonsRect.height), string.Empty, dialogInfo.Params.MenuSkin.customStyles[14]))
                dialogInfo.NoClicked();
                
        }
        else if (dialogInfo.ButtonsType == DialogInfo.DialogButtonsType.Ok &&
                 AudioController.ButtonSound(
                     Tools.ScaledRect(0,
                                      dialogInfo.Params.ButtonsRect.y, dialogInfo.Params.ButtonsRect.width,
                                      dialogInfo.Params.ButtonsRect.height), string.Empty, dialogInfo.Params.MenuSkin.customStyles[17]))
            dialogInfo.OkClicked();
    }
    #endregion
}
