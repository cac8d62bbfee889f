/*
 * A stand for slicing; while the player is locked into it, clicks and hover redraws are
 * suppressed.
 */
public class SliceContainer : Stand
{
}
