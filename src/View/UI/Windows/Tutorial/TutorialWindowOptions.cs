using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Tutorial
{
    /// <summary>
    /// Options of the full-screen Lina window (the welcome window and the long tutorial texts).
    /// </summary>
    public class FullLinaWindowOptions : IWindowOptions
    {
        public bool IsWelcomeWindow { get; set; }
        public string TextLocId { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowBackground { get; set; }
    }

    /// <summary>
    /// Options of Lina's hint window: the text and on which side Lina stands.
    /// </summary>
    public class LinaHintWindowOptions : IWindowOptions
    {
        public string LocId { get; set; }
        public bool RightAlignment { get; set; }
    }

    /// <summary>
    /// Options of Lina's modal hint window: header, text and whether it has an OK button.
    /// </summary>
    public class LinaModalHintWindowOptions : IWindowOptions
    {
        public string HeaderLocId { get; set; }
        public string MessageLocId { get; set; }
        public bool ShowOkButton { get; set; }
    }
}
