namespace JaltaVan.Mix2WinNext.UI.Shared.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// The Overlay Adorner.
    /// </summary>
    /// <typeparam name="TOverlay">Type of overlay.</typeparam>
    public class OverlayAdorner<TOverlay> : Adorner, IDisposable
        where TOverlay : FrameworkElement, new()
    {
        private FrameworkElement adorningElement;
        private FrameworkElement elementToAdorn;
        private AdornerLayer layer;
        private RoutedEventHandler loadingDelegate;
        private RoutedEventHandler unloadingDelegate;

        private bool added;
        private bool toBeDisposed;
        private double left;
        private double top;

        #region Constructor (private)
        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayAdorner{TOverlay}"/> class.
        /// </summary>
        /// <param name="elementToAdorn">The element being adorned.</param>
        /// <param name="adorningElement">The adorning element.</param>
        private OverlayAdorner(FrameworkElement elementToAdorn, FrameworkElement adorningElement)
            : base(elementToAdorn)
        {
            // The adorning element may be null. Every member that touches it checks for null, and
            // the visual child count then reports zero.
            this.AdorningElement = adorningElement;
            this.ElementToAdorn = elementToAdorn;

            if (this.AdorningElement != null)
            {
                // The overlay must be registered as this adorner's visual child so that it takes
                // part in layout and rendering. VisualChildrenCount and GetVisualChild report the
                // same single child.
                this.AddVisualChild(this.AdorningElement);
            }

            // The adorner itself does not take keyboard focus.
            this.Focusable = false;
        }
        #endregion

        #region Properties (public)
        /// <summary>
        /// Gets or sets the element that is drawn over the <see cref="Adorner.AdornedElement"/>.
        /// </summary>
        public FrameworkElement AdorningElement
        {
            get
            {
                return this.adorningElement;
            }

            set
            {
                if (this.adorningElement != value)
                {
                    this.adorningElement = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the element that is adorned using the see <see cref="OverlayAdorner{TOverlay}"/>.
        /// </summary>
        public FrameworkElement ElementToAdorn
        {
            get
            {
                return this.elementToAdorn;
            }

            set
            {
                if (this.elementToAdorn != value)
                {
                    this.elementToAdorn = value;
                }
            }
        }

        /// <summary>
        /// Gets the AdornerLayer that hosts the <see cref="Adorner"/> instances.
        /// </summary>
        public AdornerLayer Layer
        {
            get
            {
                // The layer is looked up lazily and cached once found. A null result is not
                // cached, so later reads retry the lookup, for example after the element has
                // joined a visual tree that has an adorner layer.
                return this.layer ?? (this.layer = AdornerLayer.GetAdornerLayer(this.ElementToAdorn));
            }

            private set
            {
                if (this.layer != value)
                {
                    this.layer = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Adorning element was added in the <see cref="Layer"/>.
        /// </summary>
        public bool Added
        {
            get
            {
                return this.added;
            }

            private set
            {
                if (this.added != value)
                {
                    this.added = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the adorner is waiting to be disposed.
        /// </summary>
        public bool ToBeDisposed
        {
            get
            {
                return this.toBeDisposed;
            }

            private set
            {
                if (this.toBeDisposed != value)
                {
                    this.toBeDisposed = value;
                }
            }
        }

        /// <summary>
        /// Gets the distance between the <see cref="Adorner.AdornedElement"/> and the <see cref="AdorningElement"/>.
        /// </summary>
        public double Left
        {
            get
            {
                return this.left;
            }

            private set
            {
                if (this.left != value)
                {
                    this.left = value;
                }
            }
        }

        /// <summary>
        /// Gets the distance between the <see cref="Adorner.AdornedElement"/> and the <see cref="AdorningElement"/>.
        /// </summary>
        public double Top
        {
            get
            {
                return this.top;
            }

            private set
            {
                if (this.top != value)
                {
                    this.top = value;
                }
            }
        }

        /// <summary>
        /// Gets The overlay element.
        /// </summary>
        public TOverlay Child
        {
            // This is null once the adorning element has been cleared by Dispose, or when none was
            // given.
            get { return this.adorningElement as TOverlay; }
        }

        /// <summary>
        /// Gets the delegate for handling <see cref="FrameworkElement.LoadedEvent"/> of the <see cref="ElementToAdorn"/>.
        /// </summary>
        public RoutedEventHandler LoadingDelegate
        {
            get
            {
                return this.loadingDelegate;
            }

            private set
            {
                if (this.loadingDelegate != value)
                {
                    this.loadingDelegate = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the delegate for handling the <see cref="FrameworkElement.UnloadedEvent"/> of the <see cref="ElementToAdorn"/>.
        /// </summary>
        public RoutedEventHandler UnloadingDelegate
        {
            get
            {
                return this.unloadingDelegate;
            }

            set
            {
                if (this.unloadingDelegate != value)
                {
                    this.unloadingDelegate = value;
                }
            }
        }
        #endregion

        #region Instantiation (public)
        /// <summary>
        /// Initializes an <see cref="OverlayAdorner{TOverlay}"/> for the provided <paramref name="elementToAdorn"/>
        /// and adorns it with a new instance of <typeparamref name="TOverlay"/>.
        /// </summary>
        /// <param name="elementToAdorn">The element to adorn.</param>
        /// <returns>
        /// An instance of the <see cref="OverlayAdorner{TOverlay}"/> class.
        /// </returns>
        public static OverlayAdorner<TOverlay> Overlay(FrameworkElement elementToAdorn)
        {
            return Overlay(elementToAdorn, new TOverlay());
        }

        /// <summary>
        /// Initializes an <see cref="OverlayAdorner{TOverlay}"/> for the provided <paramref name="elementToAdorn"/>
        /// and adorns it with the provided <paramref name="adorningElement"/>.
        /// </summary>
        /// <param name="elementToAdorn">The element to adorn.</param>
        /// <param name="adorningElement">The element to use as adorner.</param>
        /// <returns>
        /// An instance of the <see cref="OverlayAdorner{TOverlay}"/> class.
        /// </returns>
        public static OverlayAdorner<TOverlay> Overlay(FrameworkElement elementToAdorn, TOverlay adorningElement)
        {
            var adorner = new OverlayAdorner<TOverlay>(elementToAdorn, adorningElement);

            // Loaded can fire more than once, for example after the element is unloaded and loaded
            // again. The Added flag keeps the adorner from being put into the layer twice.
            adorner.LoadingDelegate = (sender, e) =>
            {
                // Dispose marks the adorner first and only cleans up when a layer is available. If
                // the layer could not be found at that point, the next Loaded completes the
                // disposal instead of re-adding the adorner.
                if (adorner.ToBeDisposed)
                {
                    adorner.Dispose();
                    return;
                }

                if (adorner.Layer != null && !adorner.Added)
                {
                    adorner.Layer.Add(adorner);
                    adorner.Added = true;
                }
            };

            // Unloading takes the adorner out of the layer and clears Added, so the next Loaded
            // puts it back.
            adorner.UnloadingDelegate = (sender, e) =>
            {
                if (adorner.Layer != null)
                {
                    adorner.Layer.Remove(adorner);
                    adorner.Added = false;
                }
            };

            // If the element is already loaded, Loaded will not fire for it now, so the adorner is
            // added immediately. Otherwise the Loaded handler adds it.
            if (elementToAdorn.IsLoaded && adorner.Layer != null)
            {
                adorner.Layer.Add(adorner);
                adorner.Added = true;
            }

            elementToAdorn.Loaded += adorner.LoadingDelegate;
            elementToAdorn.Unloaded += adorner.UnloadingDelegate;

            return adorner;
        }
        #endregion

        #region Public
        /// <summary>
        /// Sets the position using the specified value.
        /// </summary>
        /// <param name="left">
        /// The left offset.
        /// </param>
        /// <param name="top">
        /// The top offset.
        /// </param>
        /// <param name="correctDashedRectangle"> Flag for correcting</param>
        public void SetPosition(double left, double top, bool correctDashedRectangle = false)
        {
            if (correctDashedRectangle)
            {
                // With the correction, the requested offset is moved 1 left and 13 down. For
                // example, (10, 20) becomes Left 9 and Top 33.
                this.Left = left - 1;
                this.Top = top + 13;
            }
            else
            {
                this.Left = left;
                this.Top = top;
            }

            // Updating the layer makes it ask for the desired transform again, so the new offset
            // takes effect.
            if (this.Layer != null)
            {
                this.Layer.Update(AdornedElement);
            }
        }

        /// <summary>
        /// Gets the desired transform for the adorner to position it in the <see cref="AdornerLayer"/>.
        /// </summary>
        /// <param name="transform">The current transform.</param>
        /// <returns>
        /// A transform which results is the adorner to be correctly positioned in the <see cref="AdornerLayer"/>.
        /// </returns>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // The base transform places the adorner over the adorned element. The translation by
            // Left and Top is applied after it as an extra offset.
            return new GeneralTransformGroup
            {
                Children =
                {
                    base.GetDesiredTransform(transform),
                    new TranslateTransform(this.Left, this.Top)
                }
            };
        }

        /// <summary>
        /// Gets the number of visual child elements within this element.
        /// </summary>
        /// <returns>The number of visual child elements for this element.</returns>
        protected override int VisualChildrenCount
        {
            get
            {
                return this.adorningElement != null ? 1 : 0;
            }
        }

        /// <summary>
        /// When it is overridden in a derived class, positions child elements and determines a size
        /// for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.adorningElement != null)
            {
                // The overlay is always arranged at the origin with the adorned element's render
                // size, so it covers the element. Any shift comes only from the transform in
                // GetDesiredTransform.
                Point finalLocation = new Point(0, 0);
                this.adorningElement.Arrange(new Rect(finalLocation, AdornedElement.RenderSize));
            }

            return finalSize;
        }

        /// <summary>
        /// Overrides <see cref="M:System.Windows.Media.Visual.GetVisualChild(System.Int32)" />, and returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>
        /// The requested child element.
        /// </returns>
        protected override Visual GetVisualChild(int index)
        {
            // Index 0 maps to the overlay only while it is present. Every other index is handled
            // by the base class.
            if (index == 0 && this.adorningElement != null)
            {
                return this.adorningElement;
            }

            return base.GetVisualChild(index);
        }

        /// <summary>
        /// Disposes the OverlayAdorner.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handles the clean up of this adorner.
        /// </summary>
        /// <param name="disposing">Determines whether this is called due to dispose, or from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Set first, so a later Loaded event can finish the cleanup when no layer is found
            // now.
            this.ToBeDisposed = true;

            // When no layer is found, the Loaded and Unloaded handlers stay attached. This lets
            // the Loaded handler call Dispose again later.
            if (this.Layer != null)
            {
                if (this.LoadingDelegate != null)
                {
                    this.elementToAdorn.Loaded -= this.LoadingDelegate;
                }

                if (this.UnloadingDelegate != null)
                {
                    this.elementToAdorn.Unloaded -= this.UnloadingDelegate;
                }

                // The child is detached before the adorner leaves the layer. After this,
                // VisualChildrenCount reports zero.
                this.RemoveVisualChild(this.adorningElement);
                this.AdorningElement = null;
                this.Layer.Remove(this);
            }
        }
        #endregion
    }
}
