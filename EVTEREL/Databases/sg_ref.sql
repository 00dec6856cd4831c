/* .\Databases\sg_ref.sdf (connection "ref"): the program opens it at start but reads and writes no table in it,
   so it has none; VACUUM only makes sqlite3 write the empty database file. */
VACUUM;
