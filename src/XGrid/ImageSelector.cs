/*
 * A drop-down panel that shows every image of a VMImageSelector as a toggle button, laid out in
 * rows group by group. Clicking a button writes that image's enum value back into the selector and
 * closes the drop-down. Hovering over a button shows the image title. The constructor builds all
 * the buttons at once, so the selector must already hold its groups and image size when it is
 * passed in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class ImageSelector : UserControl
    {
        private System.ComponentModel.IContainer components;
        private VMImageSelector m_ImageSelector;
        private IWindowsFormsEditorService m_Host;
        /// <summary>
        /// One tooltip shared by all buttons. Each hover replaces the text it shows.
        /// </summary>
        private ToolTip m_Tooltip = new ToolTip();

        public ImageSelector(VMImageSelector Selector, IWindowsFormsEditorService Host)
        {
            InitializeComponent();
            this.m_ImageSelector = Selector;
            this.m_Host = Host;

            ShowImages();
        }

        private void ShowImages()
        {
            if (m_ImageSelector != null)
            {
                // Gaps scale with the image size. For example, a 60x50 image gives a vertical gap
                // of 10 between groups and a horizontal gap of 6.
                int verticalSpace = this.m_ImageSelector.ImageSize.Height / 5;
                int horizontalSpace = this.m_ImageSelector.ImageSize.Width / 10;
                int horizontalImageCount = 3;

                int nextPositionHorizontal = 0;
                int nextPositionVertical = 0;

                foreach (ImageGroup IG in this.m_ImageSelector.ImageGroups)
                {
                    foreach (SingleImage Image in IG.Images)
                    {
                        CheckBox CB = new CheckBox();
                        CB.Appearance = Appearance.Button;
                        CB.Size = this.m_ImageSelector.ImageSize;
                        // The image is copied into a new bitmap scaled to ImageSize. A null image
                        // leaves the button blank but still selectable.
                        if (Image.Image != null)
                            CB.Image = new Bitmap(Image.Image, this.m_ImageSelector.ImageSize);
                        // The SingleImage is kept in Tag so the click and hover handlers can read
                        // back its enum value and title.
                        CB.Tag = Image;

                        CB.Top = nextPositionVertical;
                        CB.Left = nextPositionHorizontal;
                        // Marks and focuses the button whose enum value equals the selector's
                        // current SelectedItem.
                        if (this.m_ImageSelector.SelectedItem == Image.EnumValue)
                        {
                            CB.Checked = true;
                            CB.Select();
                        }

                        CB.MouseClick += new MouseEventHandler(imageButton_MouseClick);
                        CB.MouseEnter += new System.EventHandler(imageButton_MouseEnter);
                        CB.MouseLeave += new System.EventHandler(imageButton_MouseLeave);
                        CB.MouseHover += new System.EventHandler(imageButton_MouseHover);

                        this.Controls.Add(CB);

                        // The wrap test runs after the button is placed and compares its left edge
                        // against the limit. With width 60 and gap 6 the limit is 198, so buttons
                        // land at 0, 66, 132 and 198 before the next one starts a new row.
                        if (nextPositionHorizontal >= 
                            horizontalImageCount * (this.m_ImageSelector.ImageSize.Width + horizontalSpace))
                        {
                            nextPositionHorizontal = 0;
                            // Rows inside a group are spaced by the image height plus the
                            // horizontal gap.
                            nextPositionVertical += this.m_ImageSelector.ImageSize.Height + horizontalSpace;
                        }
                        else
                        {
                            nextPositionHorizontal += this.m_ImageSelector.ImageSize.Width + horizontalSpace;
                        }
                    }
                    // Each group starts on a fresh row, with verticalSpace as the gap. If the
                    // group's last button has just wrapped, this gap adds to the row step already
                    // taken.
                    nextPositionVertical += this.m_ImageSelector.ImageSize.Height + verticalSpace;
                    nextPositionHorizontal = 0;
                }
            }
        }

        private void imageButton_MouseLeave(object sender, EventArgs e)
        {
        }

        private void imageButton_MouseEnter(object sender, EventArgs e)
        {
            // Focus follows the mouse, so the hovered button looks selected.
            if (sender is CheckBox)
                (sender as CheckBox).Select();
        }

        private void imageButton_MouseClick(object sender, MouseEventArgs e)
        {
            CheckBox CB = sender as CheckBox;

            if (CB != null && m_ImageSelector != null)
            {
                SingleImage Image = CB.Tag as SingleImage;
                if (Image != null)
                {
                    // Writes straight into the selector object, which the editor then returns
                    // unchanged as the same instance.
                    m_ImageSelector.SelectedItem = Image.EnumValue;            
                }
            }

            // The drop-down closes on any click, even when the button has no image in its Tag.
            if (m_Host != null)
                m_Host.CloseDropDown();
        }

        private void imageButton_MouseHover(object sender, EventArgs e)
        {
            CheckBox CB = sender as CheckBox;

            if (CB != null && m_ImageSelector != null)
            {
                SingleImage Image = CB.Tag as SingleImage;
                if (Image != null)
                {
                    m_Tooltip.Show(Image.Title, CB);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container; the base call disposes the child buttons along with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
