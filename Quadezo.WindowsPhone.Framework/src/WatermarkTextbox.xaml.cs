/*
 * A text input shown as a button that displays either the entered text or the watermark. Tapping
 * the button opens an edit overlay holding a label, a text box and an OK button. On load the
 * overlay grid is moved into the nearest ancestor named LayoutRoot so it can cover the page. OK or
 * CloseOverlay hide it and refresh the caption, and OverlayShowing tracks whether it is open. Text
 * changes raise TextLengthEvent or TextLengthResetEvent against TextLengthEventThreshold, and
 * releasing Enter runs EnterClickedAction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Data;
namespace Quadezo.WindowsPhone.Framework
{
  // Data-Binding Usercontrol 
  // http://msdn.microsoft.com/en-us/library/ms752914.aspx
  public partial class WatermarkTextbox : UserControl
  {
    private Grid _root;
    public WatermarkTextbox()
    {
      InitializeComponent();
      txt_address.TextChanged += new TextChangedEventHandler(txt_address_TextChanged);
      txt_address.KeyUp += new KeyEventHandler(txt_address_KeyUp);
      btn_showoverlay.Click += new RoutedEventHandler(btn_showoverlay_Click);
      btn_ok.Click +=new RoutedEventHandler(btn_ok_Click);
      grid_editarea.Margin = new Thickness(0, 0, 0, 0);
      // The overlay grid is taken out of this control's Resources so it can later be added as a
      // child of the page root in the Loaded handler.
      Resources.Remove("grid_editarea");
      // A Z-index of 100 keeps the overlay above its siblings once it sits in the page root.
      grid_editarea.SetValue(Canvas.ZIndexProperty, 100);
      this.Loaded += new RoutedEventHandler(WatermarkTextbox_Loaded);
    }

    void btn_ok_Click(object sender, RoutedEventArgs e)
    {
      SetWatermark();
      grid_editarea.Visibility = Visibility.Collapsed;
      OverlayShowing = false;
    }

    public void CloseOverlay()
    {
      SetWatermark();
      grid_editarea.Visibility = Visibility.Collapsed;
      OverlayShowing = false;
    }

    public bool OverlayShowing { get; private set; }

    void btn_showoverlay_Click(object sender, RoutedEventArgs e)
    {
      // While editing, the label shows the watermark as the prompt.
      txt_label.Text = this.Watermark;
      grid_editarea.Visibility = Visibility.Visible;
      grid_editarea.SetValue(Canvas.ZIndexProperty, 100);
      OverlayShowing = true;
      txt_address.Focus();
    }

    /// <summary>
    /// The _root check makes the move happen once even if Loaded fires again; if no LayoutRoot Grid
    /// ancestor is found, _root stays null and the lookup is repeated on the next Loaded.
    /// </summary>
    void WatermarkTextbox_Loaded(object sender, RoutedEventArgs e)
    {
      // Root is not set
      if (_root == null)
      {
        // The page's LayoutRoot grid is the root
        _root = this.FindAcenstor((parent) =>
        {
          if (parent.Name == "LayoutRoot")
          {
            return true;
          }
          return false;
        }) as Grid;

        if (_root != null)
        {
          // Rename to prevent Naming Conflict
          txt_address.Name = "a";
          btn_ok.Name = "b";
          txt_label.Name = "c";
          _root.Children.Add(grid_editarea);
        }
      }
    }

    void txt_address_TextChanged(object sender, TextChangedEventArgs e)
    {
      // One of the two events fires on every text change, not only when the threshold is crossed;
      // with threshold 3, typing "ab" raises the reset event and "abc" raises TextLengthEvent;
      // with the default 0 every change raises TextLengthEvent.
      if (this.txt_address.Text.Length >= this.TextLengthEventThreshold)
      {
        if (TextLengthEvent != null)
        {
          TextLengthEvent();
        }
      }
      else
      {
        if (TextLengthResetEvent != null)
        {
          TextLengthResetEvent();
        }
      }
    }
    /// <summary>
    /// EnterClickedAction runs once the Enter key is released.
    /// </summary>
    void txt_address_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Enter)
      {
        if (EnterClickedAction != null)
        {
          EnterClickedAction();
        }
      }
    }

    public Action EnterClickedAction { get; set; }

    public event Action TextLengthEvent;
    public event Action TextLengthResetEvent;
    [System.ComponentModel.Category("Common Properties")]
    public int TextLengthEventThreshold { get; set; }
    [System.ComponentModel.Category("Common Properties")]
    public bool IsPasswordBox { get; set; }

    // Access Internal Navigation TextBox For Cutom Property Binding
    public TextBox InternalTextbox
    {
      // Bindings set on this box act on the same text that Text reads.
      get { return this.txt_address; }
    }

    string _watermark = "";
    [System.ComponentModel.Category("Common Properties")]
    public string Watermark
    {
      get
      {
        return _watermark;
      }
      set
      {
        _watermark = value;
        // Setting the watermark refreshes the button caption at once.
        SetWatermark();
      }
    }

    [System.ComponentModel.Category("Common Properties")]
    public string Text
    {
      get
      {
        // The check is case-sensitive, unlike the case-insensitive match in SetWatermark.
        if (txt_address.Text == this.Watermark)
        {
          return "";
        }
        return txt_address.Text;
      }
      set
      {
        // Setting Text in code also raises TextChanged, so the threshold events can fire.
        txt_address.Text = value;
        SetWatermark();
      }
    }
    /// <summary>
    /// The caption is the text, or the watermark when the text is empty or matches it ignoring
    /// case; for example, with watermark "Search", typing "search" shows "Search".
    /// </summary>
    public void SetWatermark()
    {
      if (string.IsNullOrEmpty(txt_address.Text))
      {
        btn_showoverlay.Content = Watermark;
      }
      else
      {
        btn_showoverlay.Content = txt_address.Text;
      }
      if (txt_address.Text.ToLower() == this.Watermark.ToLower())
      {
        btn_showoverlay.Content = Watermark;
      }
    }
  }
}
