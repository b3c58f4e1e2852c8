// Stand-in for Codeplex.Dashboarding.Dial180North, from an outside dashboard library that can't
// be had. The views only place it by x:Name and set nothing on it, so it is a blank control.
using System.Windows.Controls;

namespace Codeplex.Dashboarding
{
    public class Dial180North : UserControl
    {
    }
}
