Placeholder for the simulator's machine file of a 4-axis mill with an A rotary axis, from the simulator's own library.
