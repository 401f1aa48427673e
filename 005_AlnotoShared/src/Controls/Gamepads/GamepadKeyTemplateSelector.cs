/*
 * Chooses which of many WPF data templates should display a controller, keyboard or mouse input,
 * based on a GamepadKeyType value. Each enum member maps to one settable template property, and
 * SelectTemplate does the lookup with a single switch. The selector holds no other state: whoever
 * creates it must assign the template properties before WPF asks for a template, because nothing
 * in this class fills them in. Any item that is not a GamepadKeyType, and any enum value without
 * its own arm, falls back to DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using static Alnoto.Infrastructure.Attributes.Gamepads.GamepadKeyType;
namespace Alnoto.Shared.Controls.Gamepads;

/// <summary>
/// Stateless apart from its template properties, so one instance can serve many items and
/// containers. Adding a GamepadKeyType member takes both a new property and a new switch arm; until
/// then the new value gets DefaultTemplate.
/// </summary>
public class GamepadKeyTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Returned for GamepadKeyType.Default, for enum values with no arm of their own, and for any
    /// item that is not a GamepadKeyType. If it is left unset, all of these cases return null.
    /// </summary>
    public DataTemplate DefaultTemplate { get; set; }
    /// <summary>
    /// The properties follow one pattern: each is named after its enum member with "Template"
    /// appended and is returned only for that member. A property left unset makes SelectTemplate
    /// return null for its key; the lookup never substitutes DefaultTemplate for it.
    /// </summary>
    public DataTemplate ATemplate { get; set; }
    public DataTemplate BTemplate { get; set; }
    public DataTemplate XTemplate { get; set; }
    public DataTemplate YTemplate { get; set; }
    public DataTemplate L1Template { get; set; }
    public DataTemplate R1Template { get; set; }
    public DataTemplate L2Template { get; set; }
    public DataTemplate R2Template { get; set; }
    /// <summary>
    /// Returned for GamepadKeyType.Select. It cannot follow the naming pattern, because a property
    /// called SelectTemplate would clash with the overridden SelectTemplate method.
    /// </summary>
    public DataTemplate SelectionTemplate { get; set; }
    public DataTemplate StartTemplate { get; set; }
    public DataTemplate L3Template { get; set; }
    public DataTemplate R3Template { get; set; }
    public DataTemplate DownTemplate { get; set; }
    public DataTemplate UpTemplate { get; set; }
    public DataTemplate RightTemplate { get; set; }
    public DataTemplate LeftTemplate { get; set; }
    public DataTemplate HomeTemplate { get; set; }
    /// <summary>
    /// L3D and R3D have their own templates, separate from the four directional templates for each
    /// of them declared further down.
    /// </summary>
    public DataTemplate L3DTemplate { get; set; }
    public DataTemplate R3DTemplate { get; set; }
    public DataTemplate L4Template { get; set; }
    public DataTemplate R4Template { get; set; }
    public DataTemplate L5Template { get; set; }
    public DataTemplate R5Template { get; set; }
    public DataTemplate SensorTemplate { get; set; }
    public DataTemplate MinusTemplate { get; set; }
    public DataTemplate PlusTemplate { get; set; }
    public DataTemplate CapTemplate { get; set; }
    public DataTemplate TurboTemplate { get; set; }
    public DataTemplate MLTemplate { get; set; }
    public DataTemplate MRTemplate { get; set; }
    public DataTemplate ModeTemplate { get; set; }
    public DataTemplate FnTemplate { get; set; }
    public DataTemplate SLTemplate { get; set; }
    public DataTemplate SRTemplate { get; set; }
    public DataTemplate M1Template { get; set; }
    public DataTemplate M2Template { get; set; }
    public DataTemplate M3Template { get; set; }
    public DataTemplate M4Template { get; set; }
    public DataTemplate M5Template { get; set; }
    public DataTemplate M6Template { get; set; }
    /// <summary>
    /// Each directional variant of L3D and R3D has its own property, so all eight must be assigned
    /// for every direction to get a distinct look.
    /// </summary>
    public DataTemplate L3D_UPTemplate { get; set; }
    public DataTemplate L3D_DOWNTemplate { get; set; }
    public DataTemplate L3D_LEFTTemplate { get; set; }
    public DataTemplate L3D_RIGHTTemplate { get; set; }
    public DataTemplate R3D_UPTemplate { get; set; }
    public DataTemplate R3D_DOWNTemplate { get; set; }
    public DataTemplate R3D_LEFTTemplate { get; set; }
    public DataTemplate R3D_RIGHTTemplate { get; set; }
    /// <summary>
    /// MLB, MRB, MMB and MCUR are mouse inputs and sit in the same enum as the gamepad buttons, so
    /// one selector covers both.
    /// </summary>
    public DataTemplate MLBTemplate { get; set; }
    public DataTemplate MRBTemplate { get; set; }
    public DataTemplate MMBTemplate { get; set; }
    public DataTemplate MCURTemplate { get; set; }
    public DataTemplate F1Template { get; set; }
    public DataTemplate F2Template { get; set; }
    public DataTemplate F3Template { get; set; }
    public DataTemplate F4Template { get; set; }
    public DataTemplate F5Template { get; set; }
    public DataTemplate F6Template { get; set; }
    public DataTemplate F7Template { get; set; }
    public DataTemplate F8Template { get; set; }
    public DataTemplate F9Template { get; set; }
    public DataTemplate F10Template { get; set; }
    public DataTemplate F11Template { get; set; }
    public DataTemplate F12Template { get; set; }
    /// <summary>
    /// The digit keys run NUM1 through NUM9 and then NUM0, the same order as the switch arms below.
    /// The order has no effect on lookup.
    /// </summary>
    public DataTemplate NUM1Template { get; set; }
    public DataTemplate NUM2Template { get; set; }
    public DataTemplate NUM3Template { get; set; }
    public DataTemplate NUM4Template { get; set; }
    public DataTemplate NUM5Template { get; set; }
    public DataTemplate NUM6Template { get; set; }
    public DataTemplate NUM7Template { get; set; }
    public DataTemplate NUM8Template { get; set; }
    public DataTemplate NUM9Template { get; set; }
    public DataTemplate NUM0Template { get; set; }
    /// <summary>
    /// The letter keys carry a K prefix, matching their enum member names. KQ, for example, maps to
    /// KQTemplate.
    /// </summary>
    public DataTemplate KQTemplate { get; set; }
    public DataTemplate KWTemplate { get; set; }
    public DataTemplate KETemplate { get; set; }
    public DataTemplate KRTemplate { get; set; }
    public DataTemplate KTTemplate { get; set; }
    public DataTemplate KYTemplate { get; set; }
    public DataTemplate KUTemplate { get; set; }
    public DataTemplate KITemplate { get; set; }
    public DataTemplate KOTemplate { get; set; }
    public DataTemplate KPTemplate { get; set; }
    public DataTemplate KATemplate { get; set; }
    public DataTemplate KSTemplate { get; set; }
    public DataTemplate KDTemplate { get; set; }
    public DataTemplate KFTemplate { get; set; }
    public DataTemplate KGTemplate { get; set; }
    public DataTemplate KHTemplate { get; set; }
    public DataTemplate KJTemplate { get; set; }
    public DataTemplate KKTemplate { get; set; }
    public DataTemplate KLTemplate { get; set; }
    public DataTemplate KZTemplate { get; set; }
    public DataTemplate KXTemplate { get; set; }
    public DataTemplate KCTemplate { get; set; }
    public DataTemplate KVTemplate { get; set; }
    public DataTemplate KBTemplate { get; set; }
    public DataTemplate KNTemplate { get; set; }
    public DataTemplate KMTemplate { get; set; }
    /// <summary>
    /// Keyboard modifier and control keys. Left and right variants of Shift, Ctrl, Alt and Enter
    /// each get their own template.
    /// </summary>
    public DataTemplate ESCTemplate { get; set; }
    public DataTemplate TABTemplate { get; set; }
    public DataTemplate CAPSTemplate { get; set; }
    public DataTemplate LSHIFTTemplate { get; set; }
    public DataTemplate LCTRLTemplate { get; set; }
    /// <summary>
    /// Named to match the enum member LATL exactly. The switch arm LATL =&gt; LATLTemplate depends
    /// on this spelling, so renaming one side means renaming the other.
    /// </summary>
    public DataTemplate LATLTemplate { get; set; }
    public DataTemplate SPACETemplate { get; set; }
    public DataTemplate RALTTemplate { get; set; }
    public DataTemplate RCTRLTemplate { get; set; }
    public DataTemplate RSHIFTTemplate { get; set; }
    /// <summary>
    /// LENTER and RENTER are separate enum members, so each needs its own template.
    /// </summary>
    public DataTemplate LENTERTemplate { get; set; }
    public DataTemplate ARROW_UPTemplate { get; set; }
    public DataTemplate ARROW_DOWNTemplate { get; set; }
    public DataTemplate ARROW_LEFTTemplate { get; set; }
    public DataTemplate ARROW_RIGHTTemplate { get; set; }
    public DataTemplate RENTERTemplate { get; set; }


    /// <summary>
    /// Called by WPF when it needs a template for an item; the container argument is not used.
    /// Worked cases: GamepadKeyType.KQ returns KQTemplate; a boxed int 5 does not match the type
    /// pattern and returns DefaultTemplate; null also returns DefaultTemplate, because "is" never
    /// matches null.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // The type pattern matches only a boxed GamepadKeyType, so an underlying integer is never
        // converted to the enum. The static using lets the arms name enum members without
        // qualification. Default maps to DefaultTemplate explicitly. The discard arm must stay
        // last: it catches undefined casts such as (GamepadKeyType)999, and placed earlier it
        // would make the arms after it unreachable.
        return item is Infrastructure.Attributes.Gamepads.GamepadKeyType gamepadKeyType ? gamepadKeyType switch
        {
            Default => DefaultTemplate,
            A => ATemplate,
            B => BTemplate,
            X => XTemplate,
            Y => YTemplate,
            L1 => L1Template,
            R1 => R1Template,
            L2 => L2Template,
            R2 => R2Template,
            Select => SelectionTemplate,
            Start => StartTemplate,
            L3 => L3Template,
            R3 => R3Template,
            Down => DownTemplate,
            Up => UpTemplate,
            Right => RightTemplate,
            Left => LeftTemplate,
            Home => HomeTemplate,
            L3D => L3DTemplate,
            R3D => R3DTemplate,
            L4 => L4Template,
            R4 => R4Template,
            L5 => L5Template,
            R5 => R5Template,
            Sensor => SensorTemplate,
            Minus => MinusTemplate,
            Plus => PlusTemplate,
            Cap => CapTemplate,
            Turbo => TurboTemplate,
            ML => MLTemplate,
            MR => MRTemplate,
            Mode => ModeTemplate,
            Fn => FnTemplate,
            SL => SLTemplate,
            SR => SRTemplate,
            M1 => M1Template,
            M2 => M2Template,
            M3 => M3Template,
            M4 => M4Template,
            M5 => M5Template,
            M6 => M6Template,
            L3D_UP => L3D_UPTemplate,
            L3D_DOWN => L3D_DOWNTemplate,
            L3D_LEFT => L3D_LEFTTemplate,
            L3D_RIGHT => L3D_RIGHTTemplate,
            R3D_UP => R3D_UPTemplate,
            R3D_DOWN => R3D_DOWNTemplate,
            R3D_LEFT => R3D_LEFTTemplate,
            R3D_RIGHT => R3D_RIGHTTemplate,
            MLB => MLBTemplate,
            MRB => MRBTemplate,
            MMB => MMBTemplate,
            MCUR => MCURTemplate,
            F1 => F1Template,
            F2 => F2Template,
            F3 => F3Template,
            F4 => F4Template,
            F5 => F5Template,
            F6 => F6Template,
            F7 => F7Template,
            F8 => F8Template,
            F9 => F9Template,
            F10 => F10Template,
            F11 => F11Template,
            F12 => F12Template,
            NUM1 => NUM1Template,
            NUM2 => NUM2Template,
            NUM3 => NUM3Template,
            NUM4 => NUM4Template,
            NUM5 => NUM5Template,
            NUM6 => NUM6Template,
            NUM7 => NUM7Template,
            NUM8 => NUM8Template,
            NUM9 => NUM9Template,
            NUM0 => NUM0Template,
            KQ => KQTemplate,
            KW => KWTemplate,
            KE => KETemplate,
            KR => KRTemplate,
            KT => KTTemplate,
            KY => KYTemplate,
            KU => KUTemplate,
            KI => KITemplate,
            KO => KOTemplate,
            KP => KPTemplate,
            KA => KATemplate,
            KS => KSTemplate,
            KD => KDTemplate,
            KF => KFTemplate,
            KG => KGTemplate,
            KH => KHTemplate,
            KJ => KJTemplate,
            KK => KKTemplate,
            KL => KLTemplate,
            KZ => KZTemplate,
            KX => KXTemplate,
            KC => KCTemplate,
            KV => KVTemplate,
            KB => KBTemplate,
            KN => KNTemplate,
            KM => KMTemplate,
            ESC => ESCTemplate,
            TAB => TABTemplate,
            CAPS => CAPSTemplate,
            LSHIFT => LSHIFTTemplate,
            LCTRL => LCTRLTemplate,
            LATL => LATLTemplate,
            SPACE => SPACETemplate,
            RALT => RALTTemplate,
            RCTRL => RCTRLTemplate,
            RSHIFT => RSHIFTTemplate,
            LENTER => LENTERTemplate,
            ARROW_UP => ARROW_UPTemplate,
            ARROW_DOWN => ARROW_DOWNTemplate,
            ARROW_LEFT => ARROW_LEFTTemplate,
            ARROW_RIGHT => ARROW_RIGHTTemplate,
            RENTER => RENTERTemplate,
            _ => DefaultTemplate,
        } : DefaultTemplate;
    }
}
