/*
 * Holds pi and half pi as named constants.
 */
using System;

namespace MyGeometry
{
    public static class Num
    {
        public const double Pi = Math.PI;
        public const double PiO2 = Math.PI / 2;
    }
}
