/*
 * A vertical list control that creates one element per item from ItemTemplate and stacks them in
 * stack_listarea. The rows are rebuilt whenever ItemsSource changes or the inherited DataContext
 * changes; both dependency property callbacks call DataContextChanged. A tap on a row sets
 * SelectedItem and raises SelectionChanged unless _sliding is set, and a finished scroller
 * manipulation clears _sliding. Each rebuild ends by stopping the wait cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;

namespace Quadezo.WindowsPhone.Framework
{
  public partial class SmoothScrollingList : UserControl
  {
    /// <summary>
    /// Instantiates a new instance of the SmoothScrollingList class. 
    /// </summary>
    public SmoothScrollingList()
    {
      InitializeComponent();

      // An empty Binding binds MyDataContext to the DataContext itself, so any DataContext change
      // fires the MyDataContext callback and rebuilds the rows.
      base.SetBinding(MyDataContextProperty, new Binding());

      this.Loaded += new RoutedEventHandler(SmoothScrollingList_Loaded);
      scroller.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(scroller_ManipulationCompleted);


      this.MouseLeftButtonUp += new MouseButtonEventHandler(SmoothScrollingList_MouseLeftButtonUp);
      this.MouseLeftButtonDown += new MouseButtonEventHandler(SmoothScrollingList_MouseLeftButtonDown);
    }

    void SmoothScrollingList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    void SmoothScrollingList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
    }

    void scroller_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
    {
      // Clearing the flag when a scroll gesture ends lets the next tap select a row.
      _sliding = false;
    }

    void SmoothScrollingList_MouseMove(object sender, MouseEventArgs e)
    {
      _sliding = true;
    }


    #region Implementation XAML
    bool _sliding = false;
    bool _touching = false;
    public event System.Action<double> YPosition;

    public object SelectedItem { get; set; }
    public event SelectionChangedEventHandler SelectionChanged;
    #endregion

    /// <summary>
    /// Builds a row per item from ItemTemplate in place of the earlier rows; it runs on each
    /// DataContext or ItemsSource change. A null ItemTemplate throws.
    /// </summary>
    void DataContextChanged()
    {
      // An enumerable DataContext replaces ItemsSource; when the value actually changes, that
      // assignment re-enters this method through the ItemsSource callback, so the rows can be
      // built twice for one change.
      if (this.DataContext is IEnumerable)
      {
        this.ItemsSource = this.DataContext as IEnumerable;
      }
      if (this.ItemsSource != null)
      {
        // Everything in the panel is cleared, including controls added through AddControl.
        stack_listarea.Children.Clear();
        foreach (var dataitem in this.ItemsSource)
        {
          // Each row's handler captures its own copy, so a tap selects the item that row was built
          // for.
          var selected_item = dataitem;
          // The template root must be a FrameworkElement, or item_ui is null and the next line
          // throws.
          var item_ui = this.ItemTemplate.LoadContent() as FrameworkElement;
          item_ui.MouseLeftButtonUp += (a, b) =>
          {
            if (!_sliding)
            {
              SelectedItem = selected_item;
              if (SelectionChanged != null)
              {
                // The event args carry empty added and removed lists; handlers read SelectedItem,
                // and the sender is the tapped row element.
                SelectionChanged(item_ui, new SelectionChangedEventArgs(new List<object>(),new List<object>()));
              }
            }
          };
          item_ui.DataContext = dataitem;
          stack_listarea.Children.Add(item_ui);
        }
        // The wait cursor is stopped whether or not the source had any items.
        control_waitcursor.Stop(false);
      }
      else
      {
        control_waitcursor.Stop(false);
      }
    }
    public static readonly DependencyProperty ItemsSourceProperty =
    DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SmoothScrollingList), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((sender, e) =>
      {
        var ctrl = sender as SmoothScrollingList;
        ctrl.DataContextChanged();
      })));

    public static readonly DependencyProperty MyDataContextProperty = 
      DependencyProperty.Register("MyDataContext", typeof(object), typeof(SmoothScrollingList), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((sender, e)=>
      {
        var ctrl = sender as SmoothScrollingList;
        ctrl.DataContextChanged();
      })));

    void SmoothScrollingList_Loaded(object sender, RoutedEventArgs e)
    {
    }

    public IEnumerable ItemsSource
    {
      get
      {
        return (IEnumerable)GetValue(SmoothScrollingList.ItemsSourceProperty);
      }
      set
      {
        SetValue(SmoothScrollingList.ItemsSourceProperty, value);
      }
    }

    public DataTemplate ItemTemplate { get; set; }
    public ItemCollection Items
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// The control is appended after the generated rows and is removed by the next rebuild.
    /// </summary>
    public void AddControl(UIElement control)
    {
      this.stack_listarea.Children.Add(control);
    }
  }
}
