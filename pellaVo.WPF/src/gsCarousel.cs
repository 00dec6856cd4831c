/*
 * Shows an 840 x 240 carousel of gsCarouselItem images: one item sits in front, with its caption
 * below it and an arrow item on each side of the caption. ItemSelected holds an item Order.
 * Changing it sorts CarouselItems, finds the matching index and has RunCarousel rebuild every
 * child. RunCarousel places up to four neighbours on each side using explicit Arrange calls and
 * z-order. Clicking a side item selects it, the arrows step the selection by one, and clicking the
 * front item raises OnLanguageClick with that item's Value. CarouselItems must be filled before
 * ItemSelected is set, because the rebuild indexes into that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Markup;
using pellaVo.Persistence;
using System.Windows.Threading;
using System.Runtime.InteropServices;

namespace pellaVo.WPF
{
    public class gsCarousel : Panel
    {
        public List<string> itemsList;
        /// <summary>
        /// Starts at -1, so the first assignment of any other value to ItemSelected triggers a
        /// rebuild; it holds an item Order, not a list index.
        /// </summary>
        private int itemSelected=-1;
        private System.Windows.Media.Imaging.BitmapImage imageMoveLeft;
        public System.Windows.Media.Imaging.BitmapImage ImageMoveLeft
        {
            get { return imageMoveLeft; }
            set { imageMoveLeft = value; }
        }
        private System.Windows.Media.Imaging.BitmapImage imageMoveRight;
        public System.Windows.Media.Imaging.BitmapImage ImageMoveRight
        {
            get { return imageMoveRight; }
            set { imageMoveRight = value; }
        }
        private System.Windows.Media.Imaging.BitmapImage theBackground;

        private int[] theMatrix;

        /// <summary>
        /// Kept in gsCarouselItemComparer order after each sort; list position decides which items
        /// appear beside the front one.
        /// </summary>
        private List<gsCarouselItem> carouselItems;
        public List<gsCarouselItem> CarouselItems
        {
            get { return carouselItems; }
            set { carouselItems = value; }
        }
        public int itemsCount = -1;

        /// <summary>
        /// Assigning the current value does nothing. Otherwise the list is sorted and searched for
        /// the item whose Order equals the value; if several match, the last one wins, and if none
        /// match, index 0 is shown.
        /// </summary>
        public int ItemSelected
        {
            get { return itemSelected; }
            set
            {
                if (itemSelected != value)
                {
                    itemSelected = value;
                    int indextoselect = 0;
                    carouselItems.Sort(new gsCarouselItemComparer());
                    for (int i = 0; i < carouselItems.Count; i++)
                    {
                        if (carouselItems[i].Order == itemSelected)
                        {
                            indextoselect = i;
                        }
                    }
                    RunCarousel(indextoselect);
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public gsCarousel()
        {
            // Empty images keep the arrow Sources non-null until callers assign real ones.
            imageMoveLeft = new System.Windows.Media.Imaging.BitmapImage();
            imageMoveRight = new System.Windows.Media.Imaging.BitmapImage();
            carouselItems = new List<gsCarouselItem>();
            InitializeProperties();
        }
        private void InitializeProperties()
        {
            // RunCarousel uses absolute coordinates inside this area; for example, the right arrow
            // spans x 536 to 620.
            this.Width = 840;
            this.Height = 240;
        }
        /// <summary>
        /// Children are measured with unlimited space so each has a DesiredSize, but the panel
        /// itself reports a zero desired size and depends on its fixed Width and Height.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(size);
            }
            return new Size();
        }
        /// <summary>
        /// No child is arranged here; positions come only from the Arrange calls in RunCarousel.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            return arrangeSize;
        }
#pragma warning disable 1591
        /// <summary>
        /// Overlays a double and a ulong at the same offset, so IsNaN can read the raw IEEE 754
        /// bits.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct NanUnion
        {
            [FieldOffset(0)]
            internal double DoubleValue;
            [FieldOffset(0)]
            internal ulong UintValue;

        };
#pragma warning restore 1591

        /// <summary>
        /// Under IEEE 754, a value is NaN when all exponent bits are set and the mantissa is
        /// nonzero. The mask also covers the sign bit, which is why two exponent patterns are
        /// accepted. 0x7FF8000000000000 is NaN, while positive infinity, 0x7FF0000000000000, has a
        /// zero mantissa and returns false.
        /// </summary>
        public static bool IsNaN(double value)
        {
            NanUnion t = default(NanUnion);
            t.DoubleValue = value;
            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong man = t.UintValue & 0x000fffffffffffff;

            return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
        }


        /// <summary>
        /// Takes a list index, which must be valid for CarouselItems. Every item is re-added
        /// hidden, then the neighbours are shown half-visible and the chosen item fully, followed
        /// by a new caption label and two new arrow items.
        /// </summary>
        private void RunCarousel(int ItemSeleccionado)
        {
            int i;

                gsCarouselItemComparer theComparer=new gsCarouselItemComparer();
                CarouselItems.Sort(theComparer);
                InternalChildren.RemoveRange(0, InternalChildren.Count);
                for (i = 0; i < carouselItems.Count; i++)
                {
                    InternalChildren.Add(carouselItems[i]);
                    carouselItems[i].SetVisibilityNone();
                    // Removing the handler before adding it keeps exactly one click handler per
                    // item, since the same items are re-added on every rebuild.
                    carouselItems[i].MouseUp -= new MouseButtonEventHandler(gsCarousel_MouseDown);
                    carouselItems[i].MouseUp += new MouseButtonEventHandler(gsCarousel_MouseDown);

                }

                // On the left, the nearest neighbour gets posicion 3 and the farthest 0, so nearer
                // items are higher in z-order and closer to the centre. With the selection at
                // index 5, index 4 gets z 3 at (190, 43) and index 1 gets z 0 at (-50, 13);
                // indexes below 0 are skipped.
                for (i = ItemSeleccionado - 1; i >= (ItemSeleccionado - 4); i--)
                {
                    if(i>=0)
                    {
                    int posicion=(i-(ItemSeleccionado-4));
                    carouselItems[i].SetValue(Panel.ZIndexProperty, posicion);
                    carouselItems[i].SetVisibilityHalf();
                    carouselItems[i].Arrange(new Rect(
                                                    new Point(posicion*80-50, 30+(posicion*10)-17),
                                                    new Size(carouselItems[i].Width, carouselItems[i].Height)));
                    }
                }
                // The right side mirrors the left. With the selection at 5, index 6 gets posicion
                // 0, z 8 at (450, 43), and index 9 gets posicion 3, z 5 at (690, 13); indexes past
                // the end are skipped.
                for (i = ItemSeleccionado + 1; i <= (ItemSeleccionado + 4); i++)
                {
                    if (i <= (carouselItems.Count - 1))
                    {
                    int posicion=(i-(ItemSeleccionado+1));
                    carouselItems[i].SetValue(Panel.ZIndexProperty,  8-posicion);
                    carouselItems[i].SetVisibilityHalf();
                    carouselItems[i].Arrange(new Rect(
                                                    new Point(500+(posicion*80)-50, 60-(posicion*10)-17),
                                                    new Size(carouselItems[i].Width, carouselItems[i].Height)));
                    }
                }
                // Z-index 9 puts the selected item above every neighbour, whose values run from 0
                // to 8.
                carouselItems[ItemSeleccionado].SetValue(Panel.ZIndexProperty, 9);
                carouselItems[ItemSeleccionado].SetVisibilityFull();  
                carouselItems[ItemSeleccionado].Arrange(new Rect(
                                                new Point(320,20), new Size(carouselItems[ItemSeleccionado].Width,carouselItems[ItemSeleccionado].Height)));

                // The label spans x 320 to 520, between the left arrow (220 to 304) and the right
                // arrow (536 to 620).
                Label theLabel = new Label();
                InternalChildren.Add(theLabel);
                theLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                theLabel.VerticalContentAlignment = VerticalAlignment.Center;
                theLabel.Height = 55;
                theLabel.Width = 200;
                theLabel.Content = carouselItems[ItemSeleccionado].Text;
                theLabel.FontSize = 30;
                theLabel.Foreground = new SolidColorBrush(Colors.White);
                theLabel.Arrange(new Rect(new Point(320, 180),new Size(200, 55)));

                gsCarouselItem theLeftArrow = new gsCarouselItem();
                InternalChildren.Add(theLeftArrow);
                theLeftArrow.Height = 55;
                theLeftArrow.Width = 84;
                theLeftArrow.Source = ImageMoveLeft;

                theLeftArrow.SetVisibilityFull();
                theLeftArrow.Arrange(new Rect(new Point(220, 180), new Size(84, 55)));
                // The arrows are created anew on each rebuild, and the old ones were removed with
                // the other children, so each arrow carries a single handler.
                theLeftArrow.MouseUp += new MouseButtonEventHandler(ArrowLeft_MouseUp);

                gsCarouselItem theRightArrow = new gsCarouselItem();
                InternalChildren.Add(theRightArrow);
                theRightArrow.Height = 55;
                theRightArrow.Width = 84;
                theRightArrow.Source = ImageMoveRight;
                theRightArrow.SetVisibilityFull();
                theRightArrow.Arrange(new Rect(new Point(536, 180), new Size(84, 55)));

                theRightArrow.MouseUp += new MouseButtonEventHandler(ArrowRight_MouseUp);
        }

        /// <summary>
        /// Steps ItemSelected down by one, stopping at 0.
        /// </summary>
        private void ArrowRight_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemSelected>0)
            {
                ItemSelected -= 1;
             }
        }

        /// <summary>
        /// Steps ItemSelected up by one while it is below CarouselItems.Count - 1; these bounds
        /// treat Orders as running from 0 to Count - 1.
        /// </summary>
        private void ArrowLeft_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemSelected < (CarouselItems.Count - 1))
            {
                ItemSelected += 1;
            }
        }
        /// <summary>
        /// Raised with the front item's Value when the item that is already selected is clicked.
        /// </summary>
        public delegate void LanguageClick(object sender,int Value);
        public event LanguageClick OnLanguageClick;
        /// <summary>
        /// Attached to each item's MouseUp. The carousel is disabled while the dispatcher is pumped
        /// for half a second. A click on the front item then raises OnLanguageClick; a click on any
        /// other item selects it, rebuilds the carousel and re-enables input.
        /// </summary>
        private void gsCarousel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.IsEnabled = false;
            Yield(0.5);
            gsCarouselItem theItem = (gsCarouselItem)sender;
            if (theItem.Order == ItemSelected)
            {
                if (OnLanguageClick != null)
                {
                    OnLanguageClick(this, theItem.Value);
                }
            }
            else
            {
                ItemSelected = theItem.Order;
                this.IsEnabled = true;
            }
           
          
        }
        /// <summary>
        /// Waits without freezing the UI by repeatedly invoking an empty callback at Background
        /// priority until the clock passes the end time. Each invoke returns only after
        /// higher-priority work such as input and rendering has run. For example, 0.5 seconds
        /// becomes 5,000,000 ticks.
        /// </summary>
        protected void Yield(double seconds)
        {
            double ticksToWait = seconds * TimeSpan.TicksPerSecond;
            long ticks = (long)ticksToWait;
            long end = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < end)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background,
                  new DispatcherOperationCallback(delegate { return null; }), null);
            }
        }

        /// <summary>
        /// Performs the same wait, but takes the duration directly in 100-nanosecond ticks.
        /// </summary>
        protected void Yield(long ticks)
        {
            long end = (DateTime.Now.AddTicks(ticks)).Ticks;
            while (DateTime.Now.Ticks < end)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(delegate
                {
                    return null;
                }), null);
            }

        }
    }
}
