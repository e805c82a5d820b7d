/*
 * Creates the lsss MySQL schema and its seven tables when they are missing, by handing one fixed
 * DDL script to SQLUtilities.RunMySqlProcessNoDb. Callers supply the MySQL credentials and,
 * optionally, a path that Run passes on unchanged. The class keeps no state, so Run can be called
 * repeatedly and each call sends the same script.
 */
using GALMEZA.Databases.Backup;

namespace GALMEZA.LSSS.Database.Service
{
    /// <summary>
    /// test_run refers to models and users only by copying their name text, with no foreign key, so
    /// a run row keeps its name strings even if that model or user row is later renamed or deleted.
    /// Sizes such as INT(2) or INT(10) are MySQL display widths, not limits, so each of those
    /// columns still holds the full INT range.
    /// </summary>
    public class LsssDatabaseSchemaRunner
    {
        /// <summary>
        /// Every statement uses IF NOT EXISTS, so a second run leaves existing tables and their
        /// data alone, but it also means a column changed here never reaches a database where that
        /// table already exists. Tables are created parents first (test_run, then position_result,
        /// then position_result_event) because MySQL rejects a foreign key to a table that does not
        /// exist yet while key checks are on. Deleting a test_run row cascades to its
        /// position_result rows, and from those to their position_result_event rows.
        /// </summary>
        private const string SchemaQuery = @"
                            CREATE SCHEMA IF NOT EXISTS `lsss` DEFAULT CHARACTER SET utf8 COLLATE utf8_spanish_ci ;
                            USE `lsss` ;

                            CREATE TABLE IF NOT EXISTS `lsss`.`models` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `name` VARCHAR(128) NOT NULL,
                              `rotation_type` TINYINT(1) NOT NULL,
                              `debounce_time` INT(2) NOT NULL,
                              `comments` VARCHAR(200) NULL,
                              PRIMARY KEY (`id`),
                              UNIQUE INDEX `Name_UNIQUE` (`name` ASC))
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`users` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `name` VARCHAR(128) NOT NULL,
                              `password` VARCHAR(128) NOT NULL,
                              `level` INT(1) NOT NULL,
                              PRIMARY KEY (`id`),
                              UNIQUE INDEX `Name_UNIQUE` (`name` ASC))
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`test_run` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `model` VARCHAR(128) NOT NULL,
                              `user` VARCHAR(128) NOT NULL,
                              `nest` INT(10) NOT NULL,
                              `start_date_time` DATETIME NOT NULL,
                              `test_type` INT(1) NOT NULL,
                              `fail_action` INT(1) NOT NULL,
                              `target_activations` INT(10) NOT NULL,
                              `status` INT(2) NOT NULL,
                              `end_date_time` DATETIME NULL,
                              `total_activations` INT(10) NULL,
                              `fail_reason` INT(1) NULL,
                              `comments` VARCHAR(512) NULL,
                              `details` VARCHAR(512) NULL,
                              PRIMARY KEY (`id`))
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`position_result` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `test_run_id` INT NOT NULL,
                              `position` INT(2) NOT NULL,
                              `result` TINYINT(1) NULL,
                              `activations` INT(10) NULL,
                              `fail_reason` INT(1) NULL,
                              PRIMARY KEY (`id`),
                              INDEX `fk_position_result_test_run1_idx` (`test_run_id` ASC),
                              CONSTRAINT `fk_position_result_test_run1`
                                FOREIGN KEY (`test_run_id`)
                                REFERENCES `lsss`.`test_run` (`id`)
                                ON DELETE CASCADE
                                ON UPDATE NO ACTION)
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`temperatures` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `nest` INT(10) NOT NULL,
                              `port` INT(10) NOT NULL,
                              `value` DOUBLE NOT NULL,
                              `datetime` DATETIME NOT NULL,
                              PRIMARY KEY (`id`))
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`events` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `type` INT(10) NOT NULL,
                              `datetime` DATETIME NOT NULL,
                              `details` VARCHAR(200) NULL,
                              PRIMARY KEY (`id`))
                            ENGINE = InnoDB;

                            CREATE TABLE IF NOT EXISTS `lsss`.`position_result_event` (
                              `id` INT NOT NULL AUTO_INCREMENT,
                              `position_result_id` INT NOT NULL,
                              `type` INT(1) NOT NULL,
                              `datetime` DATETIME NOT NULL,
                              `activations` INT(10) NULL,
                              PRIMARY KEY (`id`),
                              INDEX `fk_position_result_event_position_result1_idx` (`position_result_id` ASC),
                              CONSTRAINT `fk_position_result_event_position_result1`
                                FOREIGN KEY (`position_result_id`)
                                REFERENCES `lsss`.`position_result` (`id`)
                                ON DELETE CASCADE
                                ON UPDATE NO ACTION)
                            ENGINE = InnoDB;";

        /// <summary>
        /// Run adds no handling of its own, so whatever the helper does with bad credentials or a
        /// failing statement is what the caller gets.
        /// </summary>
        public static void Run(string username, string password, string? externalExePath = null)
        {
            // The script selects lsss with USE and also qualifies every table with the schema
            // name, so it does not rely on any database being chosen for the connection. The
            // literal true and externalExePath are forwarded exactly as given.
            SQLUtilities.RunMySqlProcessNoDb(username, password, SchemaQuery, true, externalExePath);
        }
    }
}
