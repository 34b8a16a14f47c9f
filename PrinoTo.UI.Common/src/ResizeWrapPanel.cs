/*
 * Sizes each ContentPresenter child of a wrap panel so the children tile a grid. When
 * ResizeService._pageItemCount is 16, the grid is four columns by four rows with margin 5;
 * otherwise it is three columns by four rows with margin 2.5. A render-size change resizes all
 * such children, while a visual child change resizes only the presenter added or removed. Both
 * paths update the remembered panel size the same way.
 */
using System.Windows;
using System.Windows.Controls;

using PrinoTo.Framework.AppServices;

namespace PrinoTo.UI.Common
{
    public class ResizeWrapPanel : WrapPanel
    {
        /// <summary>
        /// Taken from the first nonzero measurement; after that the width can only shrink and the
        /// height keeps its first value.
        /// </summary>
        private double PanelWidth = 0;
        private double PanelHeight = 0;

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (this.PanelWidth == 0 || this.PanelHeight == 0)
            {
                this.PanelWidth = this.ActualWidth;
                this.PanelHeight = this.ActualHeight;
            }
            else
                this.PanelWidth = this.PanelWidth < this.ActualWidth ? this.PanelWidth : this.ActualWidth;

            if (this.InternalChildren.Count > 0)
            {
                double width = 0;
                double margin = 0;
                double height = 0;
                if (ResizeService._pageItemCount == 16)
                {
                    // The 40 covers four cells' margins of 5 on each side. For example, PanelWidth
                    // 840 gives (840-40)/4 = 200, and four cells of 200+10 fill exactly 840.
                    width = (this.PanelWidth - 40) / 4;
                    height = (this.PanelHeight - 55) / 4;
                    margin = 5;
                }
                else
                {
                    // Likewise, 15 covers three cells' margins of 2.5 per side: 615 gives 200, and
                    // three cells of 205 fill 615. The height is still split among four rows.
                    width = (this.PanelWidth - 15) / 3;
                    height = (this.PanelHeight - 25) / 4;
                    margin = 2.5;
                }
                  

                // Children that are not ContentPresenters keep their own size.
                foreach (var item in this.InternalChildren)
                {
                    ContentPresenter cp = item as ContentPresenter;
                    if (cp != null)
                    {
                        cp.Margin = new Thickness(margin);
                        cp.Width = width;
                        cp.Height = height;
                    }
                }
            }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Before the first layout the size is zero, so nothing is stored or sized here;
            // children added then get their size from the next render-size change.
            if (this.ActualWidth == 0 || this.ActualHeight == 0)
                return;

            if (this.PanelWidth == 0 || this.PanelHeight == 0)
            {
                this.PanelWidth = this.ActualWidth;
                this.PanelHeight = this.ActualHeight;
            }
            else
                this.PanelWidth = this.PanelWidth < this.ActualWidth ? this.PanelWidth : this.ActualWidth;

            double width = 0;
            double height = 0;
            double margin = 0;
            if (ResizeService._pageItemCount == 16)
            {
                width = (this.PanelWidth - 40) / 4;
                height = (this.PanelHeight - 55) / 4;
                margin = 5;
            }
            else
            {
                width = (this.PanelWidth - 15) / 3;
                height = (this.PanelHeight - 25) / 4;
                margin = 2.5; 
            }
            
            
            ContentPresenter cp = visualAdded as ContentPresenter;
            if (cp != null)
            {
                cp.Width = width;
                cp.Height = height;
                cp.Margin = new Thickness(margin);
            }

            ContentPresenter tempCp = visualRemoved as ContentPresenter;
            if (tempCp != null)
            {
                tempCp.Width = width;
                tempCp.Height = height;
                tempCp.Margin = new Thickness(margin);
            }
        }

    }
}
