// Stand-in for the install's compare script of ppt files (plain): the script host stand-in
// (stubs/OutsideProgram) only records that it was asked to run it with the two versions.
