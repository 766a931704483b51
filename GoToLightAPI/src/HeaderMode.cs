/*
 * Declares a three-state header mode and LED issue reasons that combine as bit flags.
 */
using System;

namespace GoToLightAPI
{
    public enum HeaderMode
    {
        on,
        off,
        once
    }

    [Flags]
    public enum LedIssueReason
    {
        UNKOWN = 0x00,
        MISPLACED = 0x01,
        BROKEN = 0x02
    };
}
