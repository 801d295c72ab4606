/*
 * Wraps a DbUp upgrade result behind IDatabaseUpgradeResult and pairs it with the name of the
 * database the upgrade ran against. It exposes the script names, the success flag and the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using DbUp.Engine;

namespace JaltaVan.Mix2WinNext.Services.DatabaseUpgrade
{
	internal class DatabaseUpgradeResult : IDatabaseUpgradeResult
	{
		private readonly DbUp.Engine.DatabaseUpgradeResult _databaseUpgradeResult;

		public DatabaseUpgradeResult(DbUp.Engine.DatabaseUpgradeResult databaseUpgradeResult, string database)
		{
			databaseUpgradeResult.ThrowArgumentNullIfNull(nameof(databaseUpgradeResult));

			_databaseUpgradeResult = databaseUpgradeResult;
			DatabaseName = database;
		}

		/// <summary>
		/// The names are projected lazily on each enumeration, so they reflect the wrapped result's
		/// Scripts at read time.
		/// </summary>
		public IEnumerable<string> Scripts => _databaseUpgradeResult.Scripts.Select(s => s.Name);

		public bool Successful => _databaseUpgradeResult.Successful;

		public string DatabaseName { get; }

		public Exception Error => _databaseUpgradeResult.Error;
	}
}
