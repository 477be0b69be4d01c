// Stands in for the VSTO runtime's ribbon model (Microsoft.Office.Tools.Ribbon): a ribbon with its tabs, groups and
// buttons, built by the add-in through RibbonFactory. Outlook draws the ribbon; here the host reads the tree, shows
// each button's Label and Image, follows their changes through PropertyChanged and raises Click through PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public enum RibbonControlIdType
    {
        Office = 1
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
    }

    public interface IRibbonExtension
    {
    }

    /// <summary>
    /// Named part of a ribbon. Layout is done when the host reads the tree, so Suspend/Resume/PerformLayout have nothing to defer.
    /// </summary>
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonBase : RibbonComponent, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }

        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event RibbonUIEventHandler Load;

        internal void RaiseLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonControlId ControlId { get; } = new RibbonControlId();

        public string Label { get; set; }

        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public string Label { get; set; }

        public IList<RibbonComponent> Items { get; } = new List<RibbonComponent>();
    }

    public class RibbonButton : RibbonComponent, INotifyPropertyChanged
    {
        private string label;
        private Image image;

        public event PropertyChangedEventHandler PropertyChanged;

        public event RibbonControlEventHandler Click;

        public RibbonControlSize ControlSize { get; set; }

        public string Description { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        public bool ShowImage { get; set; }

        /// <summary>
        /// Raises PropertyChanged on the thread that sets it.
        /// </summary>
        public string Label
        {
            get { return label; }
            set
            {
                label = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Label)));
            }
        }

        /// <summary>
        /// Raises PropertyChanged on the thread that sets it.
        /// </summary>
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }

        /// <summary>
        /// The user clicked the button: raises Click.
        /// </summary>
        public void PerformClick()
        {
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }
    }

    public class RibbonCollectionBase
    {
        public RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}
