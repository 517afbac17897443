namespace Console.UI.Worlds {
    /// <summary>
    /// Image format should be: name of the parent and the short name of the member
    /// </summary>
    public abstract class Images {
        /* DeviceWorld */
        public const string DeviceWorld_NormalIcon = "DeviceIconNormal.png";

        /// <summary>
        /// The protected constructor lets only subclasses derive from this holder of image file
        /// names.
        /// </summary>
        protected Images() { }
    }
}
