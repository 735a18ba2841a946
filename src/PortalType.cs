// The board's fall names the portal type PortalType: PathwayPortalType under another name.
global using PortalType = PathwayPortalType;
