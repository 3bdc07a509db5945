/*
 * Reads a MySQL connection string from the console, exports that database to backup.sql, and
 * prints the file's path. Any failure is reduced to one error line, and the program then waits for
 * a key.
 */
using System;
using System.IO;
using MySqlConnector;

namespace ConsoleApp2
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                Console.WriteLine("Enter the MySQL Connection String: ");
                Console.WriteLine();

                string connectionString = Console.ReadLine();

                Console.WriteLine();
                Console.WriteLine();
                Console.WriteLine("Begin MySQL backup process...");

                // Resolved against the current working directory, not the executable's folder.
                string backupFilePath = Path.Combine(Environment.CurrentDirectory, "backup.sql");

                using (MySqlConnection mySqlConnection = new MySqlConnection(connectionString))
                {
                    using (MySqlCommand mySqlCommand = new MySqlCommand())
                    {
                        using (MySqlBackup backup = new MySqlBackup(mySqlCommand))
                        {
                            // The backup runs through this command, so it needs the opened
                            // connection before ExportToFile.
                            mySqlConnection.Open();
                            mySqlCommand.Connection = mySqlConnection;

                            backup.ExportToFile(backupFilePath);

                            mySqlConnection.Close();
                        }
                    }
                }

                Console.WriteLine($"MySQL backup file saved at: {backupFilePath}");
            }
            catch (Exception e)
            {
                Console.WriteLine();
                // Only the message is shown; control then reaches the exit prompt.
                Console.WriteLine($"Error: {e.Message}");
            }

            Console.WriteLine();
            Console.WriteLine("Press any key to exit...");
            Console.ReadKey();
        }
    }
}
