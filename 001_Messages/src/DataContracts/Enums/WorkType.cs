/*
 * Work kinds; the Description attributes give Russian display texts for Scan and Autocheck.
 */
using System.ComponentModel;

namespace Messages.DataContracts.Enums;

public enum WorkType
{
    Unknown = 0,

    [Description("Сканирование")]
    Scan = 1,

    [Description("Автопроверка")]
    Autocheck = 2
}
