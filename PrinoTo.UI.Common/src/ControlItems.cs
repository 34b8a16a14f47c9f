/*
 * Defines button and content controls that add only WPF dependency properties: an icon element
 * with a show flag, an item name, and, by class, arrow and star flags, right-hand text, font size
 * and color strings, a corner-radius string and a split-offline flag. Each class registers its
 * properties against its own type. Properties that share a name across classes are therefore
 * separate registrations, each with its own default. The CLR properties only forward to GetValue
 * and SetValue, and nothing in these classes reads the values. How the values appear is left to
 * whatever template or style consumes them.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// Has the same members as NewButtonItemControl except ItemFontSize and ItemNameColor. Its
    /// registrations are its own, so a binding or setter that names NewButtonItemControl's
    /// properties does not reach this class.
    /// </summary>
    public class NewSmallButtonItemControl : Button
    {
        /// <summary>
        /// XAML and bindings call SetValue directly and skip this wrapper, so logic added to a
        /// setter here would not run; react to changes with a callback in the registration's
        /// metadata instead. A FrameworkElement can have only one parent at a time, so each control
        /// needs its own icon element.
        /// </summary>
        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }


        /// <summary>
        /// Defaults to true, so the icon is flagged as shown unless a caller sets false. The flag
        /// and LeftIcon are independent, so true with a null icon is a valid state.
        /// </summary>
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }

        /// <summary>
        /// Defaults to the empty string rather than null, so readers get "" until a name is set;
        /// assigning null explicitly is still accepted.
        /// </summary>
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }
        /// <summary>
        /// Both arrow flags default to false and are independent; nothing here prevents both from
        /// being true at once.
        /// </summary>
        public bool IsShowRightArrow
        {
            get { return (bool)GetValue(IsShowRightArrowProperty); }
            set { SetValue(IsShowRightArrowProperty, value); }
        }
        public bool IsShowDownArrow
        {
            get { return (bool)GetValue(IsShowDownArrowProperty); }
            set { SetValue(IsShowDownArrowProperty, value); }
        }

        /// <summary>
        /// The registration fixes the type as bool, so calling SetValue with anything else throws
        /// ArgumentException.
        /// </summary>
        public bool IsShowStar
        {
            get { return (bool)GetValue(IsShowStarProperty); }
            set { SetValue(IsShowStarProperty, value); }
        }
        public string RightText
        {
            get { return (string)GetValue(RightTextProperty); }
            set { SetValue(RightTextProperty, value); }
        }

        /// <summary>
        /// The string passed to Register must match the wrapper's name, because XAML and binding
        /// paths find the property by that registered name. The null default avoids a reference
        /// default, which PropertyMetadata would share across every instance.
        /// </summary>
        public static readonly DependencyProperty LeftIconProperty =
            DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(NewSmallButtonItemControl), new PropertyMetadata(null));

        /// <summary>
        /// A default in the registration applies to every instance that does not set the property,
        /// so changing it here changes all such controls of this type.
        /// </summary>
        public static readonly DependencyProperty IsShowLeftIconProperty =
            DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(NewSmallButtonItemControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(NewSmallButtonItemControl), new PropertyMetadata(""));

        public static readonly DependencyProperty IsShowRightArrowProperty =
            DependencyProperty.Register("IsShowRightArrow", typeof(bool), typeof(NewSmallButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowDownArrowProperty =
            DependencyProperty.Register("IsShowDownArrow", typeof(bool), typeof(NewSmallButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowStarProperty =
            DependencyProperty.Register("IsShowStar", typeof(bool), typeof(NewSmallButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty RightTextProperty =
            DependencyProperty.Register("RightText", typeof(string), typeof(NewSmallButtonItemControl), new PropertyMetadata(""));
    }
    /// <summary>
    /// Adds ItemFontSize and ItemNameColor to the small variant's members, and both are held as
    /// strings.
    /// </summary>
    public class NewButtonItemControl : Button
    {
        ///<summary>
        /// Contenido del ícono del lado izquierdo
        /// </summary>
        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }
        /// <summary>
        /// ¿Mostrar íconos a la izquierda?
        /// </summary>
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }
        //Nombre del elemento
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }
        //Tamaño de la fuente
        public string ItemFontSize
        {
            // Stored as a string with an empty default, so no numeric check happens on set. Any
            // text is kept as is, and converting it to a size is up to whatever reads it.
            get { return (string)GetValue(ItemFontSizeProperty); }
            set { SetValue(ItemFontSizeProperty, value); }
        }
        //Color de la fuente
        public string ItemNameColor
        {
            // Also a string, defaulting to "Black". The value is not checked as a color name when
            // it is set.
            get { return (string)GetValue(ItemNameColorProperty); }
            set { SetValue(ItemNameColorProperty, value); }
        }
        //Flecha hacia la derecha
        public bool IsShowRightArrow
        {
            get { return (bool)GetValue(IsShowRightArrowProperty); }
            set { SetValue(IsShowRightArrowProperty, value); }
        }
        //Flecha hacia abajo
        public bool IsShowDownArrow
        {
            get { return (bool)GetValue(IsShowDownArrowProperty); }
            set { SetValue(IsShowDownArrowProperty, value); }
        }
        //Si es un campo obligatorio, hay un asterisco al final
        public bool IsShowStar
        {
            get { return (bool)GetValue(IsShowStarProperty); }
            set { SetValue(IsShowStarProperty, value); }
        }
        public string RightText
        {
            get { return (string)GetValue(RightTextProperty); }
            set { SetValue(RightTextProperty, value); }
        }
        /// <summary>
        /// These use NewButtonItemControl as owner, so they are distinct from the same-named
        /// registrations in NewSmallButtonItemControl, even though the names and defaults match.
        /// </summary>
        public static readonly DependencyProperty LeftIconProperty =
            DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(NewButtonItemControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowLeftIconProperty =
            DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(NewButtonItemControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(NewButtonItemControl), new PropertyMetadata(""));

        /// <summary>
        /// Has an empty default here, while the same-named property in
        /// SplitOfflineButtonItemControl defaults to "30". Code moved between the two classes must
        /// not assume either default.
        /// </summary>
        public static readonly DependencyProperty ItemFontSizeProperty =
          DependencyProperty.Register("ItemFontSize", typeof(string), typeof(NewButtonItemControl), new PropertyMetadata(""));


        public static readonly DependencyProperty ItemNameColorProperty =
          DependencyProperty.Register("ItemNameColor", typeof(string), typeof(NewButtonItemControl), new PropertyMetadata("Black"));

        public static readonly DependencyProperty IsShowRightArrowProperty =
            DependencyProperty.Register("IsShowRightArrow", typeof(bool), typeof(NewButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowDownArrowProperty =
            DependencyProperty.Register("IsShowDownArrow", typeof(bool), typeof(NewButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowStarProperty =
            DependencyProperty.Register("IsShowStar", typeof(bool), typeof(NewButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty RightTextProperty =
            DependencyProperty.Register("RightText", typeof(string), typeof(NewButtonItemControl), new PropertyMetadata(""));
    }
    /// <summary>
    /// Adds a single LeftTitle property on top of Button.
    /// </summary>
    public class FormItemControl : Button
    {
        //Título de la izquierda
        public string LeftTitle
        {
            get { return (string)this.GetValue(LeftTitleProperty); }
            set { this.SetValue(LeftTitleProperty, value); }
        }
        /// <summary>
        /// Unlike the ItemName properties elsewhere, this defaults to null, so readers must expect
        /// null rather than "" until a title is set.
        /// </summary>
        public static readonly DependencyProperty LeftTitleProperty =
          DependencyProperty.Register("LeftTitle", typeof(string), typeof(FormItemControl), new PropertyMetadata(null));
    }
    //boton
    public class SplitOfflineButtonItemControl : Button
    {
        /// <summary>
        /// Holds a corner radius as text with a string.Empty default. Nothing here parses it, so a
        /// malformed value is stored without error.
        /// </summary>
        public string StrCornerRadius
        {
            get
            {
                return (string)this.GetValue(StrCornerRadiusProperty);
            }
            set
            {
                this.SetValue(StrCornerRadiusProperty, value);
            }
        }

        public static readonly DependencyProperty StrCornerRadiusProperty = DependencyProperty.Register("StrCornerRadius", typeof(string), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(string.Empty));


        // contenido del icono
        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }

        //si lo quieres mostrar s/n
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }

        //titulo
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }
        //tamaño de fuente
        public string ItemFontSize
        {
            get { return (string)GetValue(ItemFontSizeProperty); }
            set { SetValue(ItemFontSizeProperty, value); }
        }
        //color de fuente
        public string ItemNameColor
        {
            get { return (string)GetValue(ItemNameColorProperty); }
            set { SetValue(ItemNameColorProperty, value); }
        }
        //si hay|no hay flecha hacia la derecha -> "- >"
        public bool IsShowRightArrow
        {
            get { return (bool)GetValue(IsShowRightArrowProperty); }
            set { SetValue(IsShowRightArrowProperty, value); }
        }

        //datos oblitaorios si s/n
        public bool IsShowStar
        {
            get { return (bool)GetValue(IsShowStarProperty); }
            set { SetValue(IsShowStarProperty, value); }
        }

        /// <summary>
        /// Defaults to true, unlike the arrow and star flags of this class, so it stays on unless a
        /// caller sets false.
        /// </summary>
        public bool IsShowSplitOffline
        {
            get { return (bool)GetValue(IsShowSplitOfflineProperty); }
            set { SetValue(IsShowSplitOfflineProperty, value); }
        }

        public static readonly DependencyProperty LeftIconProperty =
            DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowLeftIconProperty =
            DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The font size default is the string "30", not empty as in NewButtonItemControl.
        /// </summary>
        public static readonly DependencyProperty ItemFontSizeProperty =
          DependencyProperty.Register("ItemFontSize", typeof(string), typeof(SplitOfflineButtonItemControl), new PropertyMetadata("30"));


        public static readonly DependencyProperty ItemNameColorProperty =
          DependencyProperty.Register("ItemNameColor", typeof(string), typeof(SplitOfflineButtonItemControl), new PropertyMetadata("Black"));

        public static readonly DependencyProperty IsShowRightArrowProperty =
            DependencyProperty.Register("IsShowRightArrow", typeof(bool), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowStarProperty =
            DependencyProperty.Register("IsShowStar", typeof(bool), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(false));

        /// <summary>
        /// IsShowLeftIcon and this flag are the only flags in this class that start as true;
        /// IsShowRightArrow and IsShowStar start as false.
        /// </summary>
        public static readonly DependencyProperty IsShowSplitOfflineProperty =
            DependencyProperty.Register("IsShowSplitOffline", typeof(bool), typeof(SplitOfflineButtonItemControl), new PropertyMetadata(true));

    }

    /// <summary>
    /// Derives from ContentControl rather than Button, so it has no Click event or Command
    /// property. It keeps only the icon, its show flag and ItemName.
    /// </summary>
    public class TextBlockItemControl : ContentControl
    {
        // contenido del icono
        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }

        //si lo quieres mostrar s/n
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }

        //titulo
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }


        /// <summary>
        /// These are registered with TextBlockItemControl as owner, separate from the same-named
        /// properties of the button classes.
        /// </summary>
        public static readonly DependencyProperty LeftIconProperty =
            DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(TextBlockItemControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowLeftIconProperty =
            DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(TextBlockItemControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(TextBlockItemControl), new PropertyMetadata(""));

    }

    //boton
    public class ButtonItemControl : Button
    {
        // contenido del icono
        public FrameworkElement LeftIcon
        {
            get { return (FrameworkElement)GetValue(LeftIconProperty); }
            set { SetValue(LeftIconProperty, value); }
        }

        //si lo quieres mostrar s/n
        public bool IsShowLeftIcon
        {
            get { return (bool)GetValue(IsShowLeftIconProperty); }
            set { SetValue(IsShowLeftIconProperty, value); }
        }

        //titulo
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        //si es true hay ->
        public bool IsShowRightArrow
        {
            get { return (bool)GetValue(IsShowRightArrowProperty); }
            set { SetValue(IsShowRightArrowProperty, value); }
        }


        /// <summary>
        /// These use the same names and defaults as the other button classes (icon null, flag true,
        /// name empty, arrow false). They are registered to ButtonItemControl, so either side's
        /// defaults can change without affecting the other.
        /// </summary>
        public static readonly DependencyProperty LeftIconProperty =
            DependencyProperty.Register("LeftIcon", typeof(FrameworkElement), typeof(ButtonItemControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowLeftIconProperty =
            DependencyProperty.Register("IsShowLeftIcon", typeof(bool), typeof(ButtonItemControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(ButtonItemControl), new PropertyMetadata(""));


        public static readonly DependencyProperty IsShowRightArrowProperty =
            DependencyProperty.Register("IsShowRightArrow", typeof(bool), typeof(ButtonItemControl), new PropertyMetadata(false));
    }
}
