// Stand-in for the tk2d sprite plug-in's collection data, which ISpriteCollectionForceBuild names.
public class tk2dSpriteCollectionData { }
