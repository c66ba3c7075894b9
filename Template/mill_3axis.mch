Placeholder for the simulator's machine file of a 3-axis vertical mill, from the simulator's own library.
