/*
 * Keeps one shared queue of deferred ICommand objects and runs them in bulk. Callers Add commands,
 * each tagged with an Owner object. ExecuteAll runs every queued command, ExecuteByOwner runs only
 * those whose Owner is the same reference, and RemoveAllByOwner drops an owner's commands without
 * running them. A command that runs without throwing leaves the queue, while one that throws is
 * logged and stays queued, so a later call retries it. If any command fails, one localized warning
 * dialog is shown after the whole pass rather than one per failure.
 */
using System;
using System.Collections.Generic;
using VcrApp.Code.Controllers;
using VcrLocalization.Localization;
using VcrUtilsLib.LogsController;


namespace VcrApp.Code.Commands
{
    public class CommandsExecutor
    {
        /// <summary>
        ///     Exemlpar singletona.
        /// </summary>
        public static CommandsExecutor Instance { get; private set; }

        static CommandsExecutor()
        {
            Instance = new CommandsExecutor();
        }

        /// Иснтанс для сингелтока делается закритым, для того чтобы исключить 
        /// возможность создания любых других иснтансов класса, по принципу Сингелтока
        private CommandsExecutor()
        {

        }

        /// <summary>
        /// Commands run in the order they were added. The same command can be queued twice, and
        /// Remove drops only the first matching entry.
        /// </summary>
        List<ICommand> commands = new List<ICommand>();
        /// <summary>
        ///     Добавляет команду в мусорку.
        /// </summary>
        /// <param name="command"></param>
        public void Add(ICommand command)
        {
            commands.Add(command);
        }

        /// <summary>
        ///     Удалить команду из мусорки.
        /// </summary>
        /// <param name="command"></param>
        public void Remove(ICommand command)
        {
            commands.Remove(command);
        }

        /// <summary>
        ///     Широкоизвествное заклинание запускающее исполнение 
        ///     всех комманд в Командном мусорнике.
        /// </summary>
        public void ExecuteAll()
        {
            bool exceptionOccured = false;

            for (int i = 0; i < commands.Count; i++)
            {
                var command = commands[i];
                try
                {
                    command.Execute();
                    // Removing at index i shifts later items left, so i is stepped back to keep
                    // the next command from being skipped. For example, with [A, B], A at index 0
                    // succeeds and is removed, i goes to -1 and then back to 0, so B, now at index
                    // 0, runs next.
                    if (commands.Remove(command))
                    {
                        i--;
                    }
                }
                catch (Exception e)
                {
                    LogsController.Write(GetType(), e);
                    exceptionOccured = true;
                }
            }
 
            if (exceptionOccured)
            {
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                                                 LocalizationController.Translate(LocalizedContentConfig.Message_SomeCommandsCantToBeExecuted));
            }
        }

        public void ExecuteByOwner(object owner)
        {
            bool exceptionOccured = false;

            // Successes are collected and removed only after the loop, so indices stay stable
            // while iterating.
            var executedSuccesfully = new List<ICommand>();
            for (int i = 0; i < commands.Count; i++)
            {
                var command = commands[i];
                // Owner is compared by reference (object ==), so a distinct but equal owner object
                // does not match.
                if (command.Owner == owner)
                {
                    try
                    {
                        command.Execute();
                        executedSuccesfully.Add(command);
                    }
                    catch (Exception e)
                    {
                        LogsController.Write(GetType(), e);                        
                        exceptionOccured = true;
                    }
                }
            }

            for (int i = 0; i < executedSuccesfully.Count; i++)
            {
                commands.Remove(executedSuccesfully[i]);
            }

            if (exceptionOccured)
            {
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                                                 LocalizationController.Translate(LocalizedContentConfig.Message_SomeCommandsCantToBeExecuted));
            }
        }

        public void RemoveAllByOwner(object owner)
        {
            for (int i = 0; i < commands.Count; i++)
            {
                var command = commands[i];
                if (command.Owner == owner)
                {
                    commands.RemoveAt(i);
                    // Steps back after RemoveAt so the element that shifted into slot i is still
                    // checked.
                    i--;
                }
            }

        }
    }
}
