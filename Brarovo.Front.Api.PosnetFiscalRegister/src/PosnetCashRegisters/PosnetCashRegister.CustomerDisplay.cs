/*
 * Drives the customer display through dsptxtline. CustomerDisplayText formats the left and right
 * texts of each line to the configured character width and writes them according to the configured
 * row count. It then arms the idle timer, whose handler later replaces the text with the idle
 * text. CustomerDisplayIdle only arms that timer.
 */
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        public void CustomerDisplayIdle(TimeSpan timeToIdle)
        {
            LogInfo("CustomerDisplayIdle()");

            // Throws the unsupported-functionality error when the display is disabled in settings.
            CheckCustomerDisplayEnabled();

            // A negative span starts no timer, and zero uses the 60000 ms default.
            StartCustomerDisplayIdleTimer((int)timeToIdle.TotalMilliseconds);
        }

        public void CustomerDisplayText(CustomerDisplayTextTask task)
        {
            const int onlyBottomLineDisplayRows = 1;
            const int fullDisplayRows = 2;
            
            LogInfo("OnCustomerDisplayTextTask()");

            // Without a width setting, nothing is written and no error is raised. This check comes
            // before the enabled check.
            if (_pluginCashRegister.CustomerDisplayChars.Value == null)
            {
                LogError("Settings.CustomerDisplayChars.Value == null");
                return;
            }

            CheckCustomerDisplayEnabled();
            string topLine = Helpers.FormatLineOnCustomerDisplay(task.TopLeft, task.TopRight, (int)_pluginCashRegister.CustomerDisplayChars.Value);
            string bottomLine = Helpers.FormatLineOnCustomerDisplay(task.BottomLeft, task.BottomRight, (int)_pluginCashRegister.CustomerDisplayChars.Value);

            // A one-row display shows the bottom line, or the top line when both bottom texts are
            // empty.
            if (_pluginCashRegister.CustomerDisplayRows.Value == onlyBottomLineDisplayRows)
            {
                if (string.IsNullOrEmpty(task.BottomLeft) && string.IsNullOrEmpty(task.BottomRight))
                {
                    DisplayTextAt(1, topLine);
                }
                else
                {
                    DisplayTextAt(1, bottomLine);
                }
            }

            if (_pluginCashRegister.CustomerDisplayRows.Value >= fullDisplayRows)
            {
                DisplayTextAt(1, topLine);
                DisplayTextAt(2, bottomLine);

                // Rows past the second are blanked. With 4 rows of 20 characters, rows 3 and 4
                // each get 20 spaces.
                var blankText = new string(' ', (int)_pluginCashRegister.CustomerDisplayChars.Value);
                for (int i = 3; i <= _pluginCashRegister.CustomerDisplayRows.Value; i++)
                {
                    DisplayTextAt(i, blankText);
                }
            }

            // MaxShowTimeMillis follows the same rule: a negative value means no timer, and zero
            // means the default.
            StartCustomerDisplayIdleTimer(task.MaxShowTimeMillis);

            LogInfo("OnCustomerDisplayTextTask() OK");
        }
    }
}
