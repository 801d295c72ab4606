/*
 * Stands in for SQLite.Interop.dll, the native half of System.Data.SQLite 1.0.115.5 (its package ships it for x64
 * only). Built over the system libsqlite3 (linked, so every plain sqlite3_* import resolves through this library);
 * here are only the *_interop variants the managed assembly imports, written from their signatures: string results
 * come with their length in bytes, open/prepare/close/finalize wrap the v2 calls. build.sh maps the hashed import
 * names onto these and the sqlite3_* names for Mono. The virtual-table-module, codec (sqlite3_key) and Win32 imports
 * are not provided.
 */
#include <sqlite3.h>
#include <string.h>

#define API __attribute__((visibility("default")))

/* Length in bytes of a zero-terminated UTF-16 string. */
static int len16(const void *p)
{
  const unsigned short *s = p;
  int n = 0;
  if (!s) return 0;
  while (s[n]) n++;
  return n * 2;
}

#define TEXT8(name, call, ...) \
  API const char *name##_interop(__VA_ARGS__, int *plen) \
  { const char *p = (const char *)call; *plen = p ? (int)strlen(p) : 0; return p; }
#define TEXT16(name, call, ...) \
  API const void *name##_interop(__VA_ARGS__, int *plen) \
  { const void *p = call; *plen = len16(p); return p; }

TEXT8(sqlite3_bind_parameter_name, sqlite3_bind_parameter_name(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_column_database_name, sqlite3_column_database_name(s, i), sqlite3_stmt *s, int i)
TEXT16(sqlite3_column_database_name16, sqlite3_column_database_name16(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_column_decltype, sqlite3_column_decltype(s, i), sqlite3_stmt *s, int i)
TEXT16(sqlite3_column_decltype16, sqlite3_column_decltype16(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_column_name, sqlite3_column_name(s, i), sqlite3_stmt *s, int i)
TEXT16(sqlite3_column_name16, sqlite3_column_name16(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_column_origin_name, sqlite3_column_origin_name(s, i), sqlite3_stmt *s, int i)
TEXT16(sqlite3_column_origin_name16, sqlite3_column_origin_name16(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_column_table_name, sqlite3_column_table_name(s, i), sqlite3_stmt *s, int i)
TEXT16(sqlite3_column_table_name16, sqlite3_column_table_name16(s, i), sqlite3_stmt *s, int i)
TEXT8(sqlite3_errmsg, sqlite3_errmsg(db), sqlite3 *db)

/* Column and value text: the length is the byte count SQLite reports (text may hold NULs). */
API const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *s, int i, int *plen)
{ const unsigned char *p = sqlite3_column_text(s, i); *plen = sqlite3_column_bytes(s, i); return p; }
API const void *sqlite3_column_text16_interop(sqlite3_stmt *s, int i, int *plen)
{ const void *p = sqlite3_column_text16(s, i); *plen = sqlite3_column_bytes16(s, i); return p; }
API const unsigned char *sqlite3_value_text_interop(sqlite3_value *v, int *plen)
{ const unsigned char *p = sqlite3_value_text(v); *plen = sqlite3_value_bytes(v); return p; }
API const void *sqlite3_value_text16_interop(sqlite3_value *v, int *plen)
{ const void *p = sqlite3_value_text16(v); *plen = sqlite3_value_bytes16(v); return p; }

API int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nbytes, sqlite3_stmt **ppstmt, const char **pztail,
  int *plen)
{
  int rc = sqlite3_prepare_v2(db, sql, nbytes, ppstmt, pztail);
  *plen = *pztail ? (int)strlen(*pztail) : 0;
  return rc;
}

API int sqlite3_table_column_metadata_interop(sqlite3 *db, const char *zDb, const char *zTable, const char *zColumn,
  const char **pzType, const char **pzColl, int *pNotNull, int *pPrimaryKey, int *pAutoinc, int *ptypeLen,
  int *pcollLen)
{
  int rc = sqlite3_table_column_metadata(db, zDb, zTable, zColumn, pzType, pzColl, pNotNull, pPrimaryKey, pAutoinc);
  *ptypeLen = *pzType ? (int)strlen(*pzType) : 0;
  *pcollLen = *pzColl ? (int)strlen(*pzColl) : 0;
  return rc;
}

/* last_rows_affected(): the rows changed by the last INSERT/UPDATE/DELETE (the EF6 provider's updates check it). */
static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
  sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* CHARINDEX(find, text[, start]) as SQL Server has it (the EF6 provider writes string Contains, StartsWith and IndexOf
   with it): the 1-based position of find in text from start on, 0 when absent or find is empty; NULL for a NULL.
   Letters compare regardless of case (ASCII), as under SQL Server's usual case-insensitive collation. */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
  const unsigned char *find = sqlite3_value_text(argv[0]), *text = sqlite3_value_text(argv[1]), *p;
  int start = argc > 2 ? sqlite3_value_int(argv[2]) : 1, position = 1;
  if (!find || !text || (argc > 2 && sqlite3_value_type(argv[2]) == SQLITE_NULL)) { sqlite3_result_null(ctx); return; }
  for (p = text; *find && *p; p++)
  {
    if ((*p & 0xC0) == 0x80) continue; /* positions count characters: skip UTF-8 continuation bytes */
    if (position >= start && sqlite3_strnicmp((const char *)p, (const char *)find, (int)strlen((const char *)find)) == 0)
    {
      sqlite3_result_int(ctx, position);
      return;
    }
    position++;
  }
  sqlite3_result_int(ctx, 0);
}

/* Opens with the managed flags and adds last_rows_affected() and CHARINDEX(); the 16 variant then makes UTF-16 the encoding. */
API int sqlite3_open_interop(const char *filename, const char *vfs, int flags, int extFuncs, sqlite3 **ppdb)
{
  int rc = sqlite3_open_v2(filename, ppdb, flags, vfs);
  if (rc == SQLITE_OK) rc = sqlite3_create_function(*ppdb, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
  return rc == SQLITE_OK ? sqlite3_create_function(*ppdb, "CHARINDEX", -1, SQLITE_UTF8, 0, charindex, 0, 0) : rc;
}

API int sqlite3_open16_interop(const char *filename, const char *vfs, int flags, int extFuncs, sqlite3 **ppdb)
{
  int rc = sqlite3_open_interop(filename, vfs, flags, extFuncs, ppdb);
  return rc == SQLITE_OK ? sqlite3_exec(*ppdb, "PRAGMA encoding = \"UTF-16\";", 0, 0, 0) : rc;
}

API int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
API int sqlite3_finalize_interop(sqlite3_stmt *s) { return sqlite3_finalize(s); }
API int sqlite3_reset_interop(sqlite3_stmt *s) { return sqlite3_reset(s); }
API int sqlite3_backup_finish_interop(sqlite3_backup *b) { return sqlite3_backup_finish(b); }
API int sqlite3_blob_close_interop(sqlite3_blob *b) { return sqlite3_blob_close(b); }
API int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }
API int sqlite3_malloc_size_interop(void *p) { return (int)sqlite3_msize(p); }

API int sqlite3_create_function_interop(sqlite3 *db, const char *name, int nArg, int eTextRep, void *pvUser,
  void (*xFunc)(sqlite3_context *, int, sqlite3_value **), void (*xStep)(sqlite3_context *, int, sqlite3_value **),
  void (*xFinal)(sqlite3_context *), int needCollSeq)
{
  return sqlite3_create_function(db, name, nArg, eTextRep, pvUser, xFunc, xStep, xFinal);
}

/* The function's collating sequence and the VDBE cursors are SQLite internals the public API does not expose:
 * report none (as SQLite does for a function declared without one). */
API const char *sqlite3_context_collseq_interop(sqlite3_context *ctx, int *ptype, int *enc, int *plen)
{ *ptype = 0; *enc = 0; *plen = 0; return 0; }
API int sqlite3_context_collcompare_interop(sqlite3_context *ctx, const void *p1, int l1, const void *p2, int l2)
{ return 2; }
API int sqlite3_cursor_rowid_interop(sqlite3_stmt *s, int cursor, sqlite3_int64 *prowid)
{ *prowid = 0; return SQLITE_ERROR; }
API int sqlite3_table_cursor_interop(sqlite3_stmt *s, int iDb, int tableRootPage) { return -1; }
API int sqlite3_index_column_info_interop(sqlite3 *db, const char *zDb, const char *zIndex, const char *zColumn,
  int *sortMode, int *onError, const char **pzColl, int *plen)
{ *sortMode = 0; *onError = 0; *pzColl = 0; *plen = 0; return SQLITE_ERROR; }

API const char *interop_libversion(void) { return "1.0.115.5"; }
API const char *interop_sourceid(void) { return "libsqlite3 " SQLITE_VERSION; }
API int interop_compileoption_used(const char *zOptName) { return 0; }
API const char *interop_compileoption_get(int n) { return 0; }
