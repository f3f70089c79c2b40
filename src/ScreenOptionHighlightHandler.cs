using System.Collections.Generic;
using UnityEngine;

public class ScreenOptionHighlightHandler : MonoBehaviour
{
    // Private Variables
    int SelectedID = 0;
    int SelectionStep = 1; // Way Of The Last Move, Up +1, Down -1
    bool IsSetup = false;

    // Public Variables (Editing)
    public int StartingSelection = 0;
    public List<ScreenButtons> Buttons = new List<ScreenButtons>();
    public bool IsPopupMessage = false; // Should This Be Checking For Popup Messages?
    public ScreenManager.ScreenType ScreenType; // Screen Type Attached

    /// <summary>
    /// Captured before any highlight so ChangeSelection can restore them.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            if (Buttons[i].ButtonSprite != null)
            {
                Buttons[i].DefaultColor = Buttons[i].ButtonSprite.color;
            }
            else if (Buttons[i].IASTexture != null) // Is IAS 
            {
                Buttons[i].DefaultColor = Buttons[i].IASTexture.color;
            }
        }
    }

    private void OnEnable()
    {
        // Reset Once Enabled/Visible
        IsSetup = false;
        SelectedID = StartingSelection;

        // Check For Controller
        if (InputManager.Instance.IsControllerAvailable)
        {
            ChangeSelection();
        }
        else // If Not Available
        {
            // Without a controller, -1 matches no button and all show default colours; clearing
            // IsSetup makes Update redo setup once a controller appears.
            SelectedID = -1;
            ChangeSelection();
            IsSetup = false;
        }
    }

    private void Update()
    {
        //  Check Message Status
        if (!IsPopupMessage)
        {
            // Normal screens take input only when no popup is open and they are topmost; popup
            // handlers take it only while the popup shows.
            if (MessagePopupManager.Instance.Container.activeSelf) // Popup message is active, Ignore button input
            {
                return;
            }

            // Check If Screen Is Top
            if (!ScreenManager.Instance.IsScreenTopmost(ScreenType))
            {
                return;
            }
        }
        else
        {
            if (!MessagePopupManager.Instance.Container.activeSelf) // Check If Popup Message Is Not Showing
            {
                return;
            }
        }

        // Check For Controller
        if (InputManager.Instance.IsControllerAvailable)
        {
            if (!IsSetup) // Setup When Ready To Be Used
            {
                SelectedID = StartingSelection;
                ChangeSelection();
            }

            // Get Input
            float vertical = InputManager.Instance.GetMenuNavigation();
            bool Confirm = InputManager.Instance.GetMenuConfirm();

            if (vertical > 0) // Up
            {
                SelectionStep = 1;
                SelectedID++;
                if (SelectedID > Buttons.Count - 1)
                    SelectedID = 0;

                ChangeSelection();
            }
            else if (vertical < 0) // Down
            {
                SelectionStep = -1;
                SelectedID--;
                if (SelectedID < 0)
                    SelectedID = Buttons.Count - 1;

                ChangeSelection();
            }
            else if (Confirm) // Run Events Associated With Current Button
            {
                // Confirm counts only on frames without navigation; ButtonEvent wins over
                // IASHandler.
                if (Buttons[SelectedID].ButtonEvent != null)
                {
                    Buttons[SelectedID].ButtonEvent.OnControllerSelect();
                }
                else if (Buttons[SelectedID].IASHandler != null)
                {
                    Buttons[SelectedID].IASHandler.OnControllerSelect();
                }
            }
        }
        else
        {
            // No Controllers Detected, Do Restore If Active
            if (IsSetup)
            {
                // IsSetup limits this restore to once per controller loss.
                SelectedID = -1;
                ChangeSelection();
            }

            IsSetup = false;
        }
    }

    public void ChangeSelection()
    {
        // Skip Buttons With No Implementation If Is Android TV
        if(SelectedID >= 0 && GameManager.Instance.IsAndroidTVBuild)
        {
            // On Android TV an ad slot with no loaded texture is skipped the way the selection last
            // moved; the loop continues from the new index, so after an upward move consecutive
            // empty slots are passed in one sweep.
            for(int i = 0; i < Buttons.Count; i++)
            {
                if(i == SelectedID)
                {
                    if(Buttons[i].ButtonSprite != null) // Check For UISprite
                    {
                        continue; // Skip
                    }
                    else if (Buttons[i].IASTexture != null && Buttons[i].IASTexture.mainTexture == null) // Check For IAS
                    {
                        int PreviousSelectedID = SelectedID;

                        // Move To The Next
                        SelectedID += SelectionStep;
                        if (SelectedID > Buttons.Count - 1)
                            SelectedID = 0;
                        else if (SelectedID < 0)
                            SelectedID = Buttons.Count - 1;

                        // Check if Back Around To Self
                        if(SelectedID == PreviousSelectedID)
                        {
                            // Wrapping back to the same index happens only with a single button;
                            // -1 clears every highlight, and the SelectedID >= 0 guard ends the
                            // recursion.
                            SelectedID = -1;
                            ChangeSelection();
                            IsSetup = false;
                            return; // End
                        }
                    }
                }
            }
        }


        // Change Colors Of Buttons
        for (int i = 0; i < Buttons.Count; i++)
        {
            if (Buttons[i].ButtonSprite != null)
            {
                // The sprite highlight has alpha 150/255, about 0.59; the ad highlight is opaque.
                Buttons[i].ButtonSprite.color = i == SelectedID ? new Color(136f / 255f, 65f / 255f, 0, 150f / 255f) : Buttons[i].DefaultColor;
            }
            else if (Buttons[i].IASTexture != null) // Is IAS 
            {
                Buttons[i].IASTexture.color = i == SelectedID ? new Color(228f / 255f, 154f / 255f, 61f / 255f, 255f / 255f) : Buttons[i].DefaultColor;
            }
        }

        // Set even when SelectedID is -1, so callers that clear the highlight reset IsSetup
        // afterwards.
        IsSetup = true; // Setup Once Ready To Be Used
    }
}

[System.Serializable]
public class ScreenButtons
{
    public UISprite ButtonSprite;
    public ButtonHandler ButtonEvent;
    public UITexture IASTexture;
    public IAS_Handler IASHandler;

    /// <summary>
    /// Unity does not serialize auto-properties, so this is filled only in Awake.
    /// </summary>
    public Color DefaultColor { get; set; }
}
