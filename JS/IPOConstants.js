// IPO constants: none of them is used by the Modification & Cancellation Report.
