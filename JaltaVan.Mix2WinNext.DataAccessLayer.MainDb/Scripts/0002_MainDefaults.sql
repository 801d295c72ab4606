-- Default rows of a new main database (an installed one has them from its backup): what the program's start reads as
-- always present. Plain SQL that SQL Server (DbUp) and the SQLite stand-in both run.

-- The dispenser (CfgDispenser.DispenserId is an identity: 1 in a new database) and its options: the minimum dose
-- (AcropolisService) and the morning clean (MorningCleanService.Configure), with the code's defaults (the type, which
-- has none, SmartPurge: the first MorningCleanType); its last morning clean (MorningCleanService.MorningCleanNeededAsync):
-- none yet.
INSERT INTO [CfgDispenser] ([DispenserName]) VALUES ('Dispenser');
INSERT INTO [CfgDispenserOptions] ([DispenserId], [OptionName], [CurrentValue], [InputData], [InputType], [UserLevel], [DataType], [Valid]) VALUES
(1, 'Minimum Dose Amount', '0', '', 'Number', 100, 'Double', 1),
(1, 'Morning Clean Enabled', 'Yes', 'Yes/No', 'Check', 100, 'Boolean', 1),
(1, 'Morning Clean Slow', 'Yes', 'Yes/No', 'Check', 100, 'Boolean', 1),
(1, 'Morning Clean Interval', '5', '', 'Number', 100, 'Integer', 1),
(1, 'Morning Clean Dose Amount', '5', '', 'Number', 100, 'Integer', 1),
(1, 'Morning Clean Type', 'SmartPurge', 'SmartPurge/Dose/FullPurge', 'Combo', 100, 'Text', 1),
(1, 'Allow Cancel MC', 'Yes', 'Yes/No', 'Check', 100, 'Boolean', 1),
(1, 'Morning Clean Retries', '5', '', 'Number', 100, 'Integer', 1);
INSERT INTO [CfgDispenserMC] ([DispenserId], [LastMCDate], [LastMCokay]) VALUES (1, '2000-01-01T00:00:00', 0);

-- The general settings the start's constructors read: the dispense job export folder (ExternalDispenseResponseWatcher)
-- and the language (LocalizationService).
INSERT INTO [CfgGeneralSettings] ([OptionName], [CurrentValue], [InputData], [InputType], [UserLevel], [DataType], [Valid]) VALUES
('Dispense Job Export path', '', '', 'Browse', 100, 'Text', 1),
('DefaultLanguageCode', 'en', '', 'Text', 100, 'Text', 1);

-- The language and its translation table (Language.Table, read by LocalizationService): the texts of the ids that
-- the shared dialogs (DialogViewModel's buttons) and the start (InitializeViewModel's canister question) show.
INSERT INTO [Language] ([IsoCode], [Name], [Table], [Valid]) VALUES ('en', 'English', 'English', 1);
CREATE TABLE [English] ([ID] bigint NOT NULL PRIMARY KEY, [TranslatedText] nvarchar(4000) NULL);
INSERT INTO [English] ([ID], [TranslatedText]) VALUES
(99000037, 'Ok'), -- Translations.OK
(99000034, 'Cancel'), -- CANCEL
(22007001, 'Yes'), -- YES
(22007002, 'No'), -- NO
(22007006, 'Retry'), -- RETRY
(22007005, 'Abort'), -- ABORT
(99000113, 'Logout'), -- LOGOUT
(99000098, 'Quit'), -- QUIT
(99000096, 'Dispenser'), -- DISPENSER
(99000142, '<B>Can not dispense this color.</B><BR/><BR/>No sufficient amount of colorant in the machine. Please refill.'); -- DISPENSERHASLESSCANISTERSABORT
