// Stand-in for the install's compare script of xls files (plain): the script host stand-in
// (stubs/OutsideProgram) only records that it was asked to run it with the two versions.
