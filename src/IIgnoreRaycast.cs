/*
 * A clickable that kitchen raycasts skip unless it allows an exception at that moment.
 */
public interface IIgnoreRaycast
{
    bool CanMakeExceptionForIgnoreRaycast();
}
