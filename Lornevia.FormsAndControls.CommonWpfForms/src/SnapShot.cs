/*
 * Plain data holder pairing a WPF image with a short and a full name.
 */
using System.Windows.Controls;

public class SnapShot
{
    public Image SnapShotImage { get; set; }
    public string SnapShotName { get; set; }
    public string SnapShotFullName { get; set; }
}
