namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Enum used to indicate banner ad position.
    /// </summary>
    public enum AdPosition
    {
        // Positions the AdView to the top of the device's screen.
        Top,
        
        // Positions the AdView to the bottom of the device's screen.
        Bottom,
        
        // Positions the AdView to the top-left of the device's screen.
        TopLeft,
        
        // Positions the AdView to the top-right of the device's screen.
        TopRight,
        
        // Positions the AdView to the bottom-left of the device's screen.
        BottomLeft,
        
        // Positions the AdView to the bottom-right of the device's screen.
        BottomRight,
        
        // Positions the AdView in the center of the device's screen.
        Center
    };
}
