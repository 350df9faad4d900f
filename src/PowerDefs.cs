/*
 * Declares power-management constants as enums: notification messages, power event types, request
 * flags and system power-state bits.
 */
using System;

namespace GPSTracer {
    [Flags]
    public enum PPN_Message {
        PPN_REEVALUATESTATE = 0x0001,
        PPN_POWERCHANGE = 0x0002,
        PPN_SUSPENDKEYPRESSED = 0x0004,
        PPN_SUSPENDKEYRELEASED = 0x0005,
        PPN_APPBUTTONPRESSED = 0x0006,
        /// <summary>
        /// Has the same value, 0x0004, as PPN_SUSPENDKEYPRESSED, so the two members compare equal.
        /// </summary>
        PPN_POWERBUTTONPRESSED = 0x0004,
        PPN_UNATTENDEDMODE = 0x0003,
        PPN_OEMBASE = 0x10000
    }

    [Flags]
    enum PowerEventType {
        PBT_TRANSITION = 0x00000001,
        PBT_RESUME = 0x00000002,
        PBT_POWERSTATUSCHANGE = 0x00000004,
        PBT_POWERINFOCHANGE = 0x00000008
    }

    [Flags]
    public enum PowerRequirement : uint {
        POWER_NAME = 0x00000001,
        POWER_FORCE = 0x00001000,
        POWER_DUMPDW = 0x00002000
    }

    [Flags]
    enum PowerState {
        /// <summary>
        /// Each state uses its own bit, so states can be combined and tested with bitwise
        /// operations.
        /// </summary>
        POWER_STATE_ON = 0x00010000,
        POWER_STATE_OFF = 0x00020000,
        POWER_STATE_CRITICAL = 0x00040000,
        POWER_STATE_BOOT = 0x00080000,
        POWER_STATE_IDLE = 0x00100000,
        POWER_STATE_SUSPEND = 0x00200000,
        POWER_STATE_RESET = 0x00800000,
        POWER_STATE_USERIDLE = 0x01000000,
        POWER_STATE_PASSWORD = 0x10000000
    }
}
