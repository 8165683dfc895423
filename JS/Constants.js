// Height of the report frame, in pixels.
var C_V_ALLIED_REPORT_FRAME_HEIGHT = 600;
