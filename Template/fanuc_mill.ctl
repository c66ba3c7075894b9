Placeholder for the simulator's control file of a Fanuc mill controller, from the simulator's own library.
