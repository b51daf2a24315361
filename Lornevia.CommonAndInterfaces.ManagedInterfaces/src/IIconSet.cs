/*
 * Names an icon set and holds its normal and disabled icons as strings.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface IIconSet {
        string Name { get; set; }

        string DisabledIcon { get; set; }

        string NormalIcon { get; set; }
    }
}
