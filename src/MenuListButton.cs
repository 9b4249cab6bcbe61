/*
 * Abstract base for a menu button that also holds the list it belongs to in Buttons. It offers
 * check and select flags plus lookup of buttons by Id. Subclasses draw themselves through
 * DisplayButton, which takes a vertical offset. Bought buttons cannot be checked, and only bought
 * buttons can be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class MenuListButton
{
    [Serializable]
    public class ButtonInfo
    {
        public Rect backgroundRect;
        public Rect nameRect;
    }    

    public string Id { get; set; }
    public string Name { get; set; }
    public bool IsChecked { get; private set; }
    public bool IsBought { get; set; }
    public bool IsSelected { get; set; }
    public string Description { get; protected set; }
    public Texture2D ButtonBackground { get; set; }
    public GUISkin MenuSkin { get; set; }
    public ButtonInfo Info { get; set; }
    public ButtonInfo CheckedInfo { get; set; }
    public Font ButtonNameFont { get; set; }

    public abstract void DisplayButton(float padding, bool handleTap);

    public List<MenuListButton> Buttons { get; protected set; }

    public void UncheckAll()
    {
        foreach (MenuListButton button in Buttons)
            button.IsChecked = false;
    }

    public void UnselectAll()
    {
        foreach (MenuListButton button in Buttons)
            button.IsSelected = false;
    }

    public void SetChecked(MenuListButton button)
    {
        // A bought button is forced unchecked; an unbought one toggles.
        if (button.IsBought)
            button.IsChecked = false;
        else button.IsChecked = !button.IsChecked;
    }
    
    public void SetSelected(MenuListButton button)
    {
        // Selection copies IsBought, so selecting an unbought button leaves it unselected.
        button.IsSelected = button.IsBought;
    }

    MenuListButton GetButtonById(string id)
    {
        // First throws InvalidOperationException when no Id matches; with duplicate Ids the
        // earliest in Buttons wins.
        return Buttons.Where(button => button.Id == id).First();
    }

    public List<MenuListButton> GetButtonsById(List<string> ids)
    {
        // Keeps the order of ids, and a repeated id gives the same button twice.
        return ids.Select(id => GetButtonById(id)).ToList();
    }

    public List<MenuListButton> GetNonBoughtButtonsById(List<string> ids)
    {
        return GetButtonsById(ids).Where(button => !button.IsBought).ToList();
    }
}
