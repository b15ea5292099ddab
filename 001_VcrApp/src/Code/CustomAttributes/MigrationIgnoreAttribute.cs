/*
 * Declares an empty marker attribute that carries no data, so only whether it is applied can be
 * checked.
 */
using System;

namespace VcrApp.Code.CustomAttributes {

    public class MigrationIgnoreAttribute : Attribute {
    }
}
