namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The ports and connection kinds of a computer whose use a policy controls. Names that differ only
    /// in spelling or case (WiFi, WIFI, wifi) name the same port.
    /// </summary>
    public enum Ports
    {
        Unknown = 0,
        USB = 1,
        Usb = USB,
        usb = USB,
        FireWire = 2,
        Firewire = FireWire,
        FIREWIRE = FireWire,
        firewire = FireWire,
        PCMCIA = 3,
        Pcmcia = PCMCIA,
        pcmcia = PCMCIA,
        Bluetooth = 4,
        BLUETOOTH = Bluetooth,
        bluetooth = Bluetooth,
        BluetoothPhone = 5,
        IrDA = 6,
        IRDA = IrDA,
        irda = IrDA,
        Infrared = IrDA,
        WiFi = 7,
        WIFI = WiFi,
        Wifi = WiFi,
        wifi = WiFi,
        Wireless = WiFi,
        WWAN = 8,
        Modem = 9,
        SERIAL = 10,
        serial = SERIAL,
        PARALLEL = 11,
        parallel = PARALLEL,
        ESATAp = 12,
        SD = 13,
        PrinterTransport = 14,
        Web = 15,
        AllFileTypes = 16
    }
}
