// Stand-in for the A* pathfinding library: a grid world of blocked cells and a search over it.
using System;
using System.Collections.Generic;

public struct Point3D
{
	public int X, Y, Z;
	public Point3D(int X, int Y, int Z) { this.X = X; this.Y = Y; this.Z = Z; }
}

public class World
{
	public readonly int Width, Height, Depth;
	readonly bool[,,] blocked;
	public World(int width, int height, int depth)
	{
		Width = width; Height = height; Depth = depth;
		blocked = new bool[width, height, depth];
	}
	public void MarkPosition(Point3D position, bool value) { blocked[position.X, position.Y, position.Z] = value; }
	public bool PositionIsFree(Point3D p)
	{
		return p.X >= 0 && p.X < Width && p.Y >= 0 && p.Y < Height && p.Z >= 0 && p.Z < Depth && !blocked[p.X, p.Y, p.Z];
	}
}

public static class PathFinder
{
	/// <summary>
	/// The shortest path over free cells, moving to the eight neighbours on a layer, from start to
	/// end, both included; null when none. The end cell may be blocked (a mob to walk up to).
	/// </summary>
	public static List<Point3D> FindPath(World world, Point3D start, Point3D end)
	{
		var from = new Dictionary<Point3D, Point3D>();
		var queue = new Queue<Point3D>();
		from[start] = start;
		queue.Enqueue(start);
		while (queue.Count > 0)
		{
			Point3D p = queue.Dequeue();
			if (p.Equals(end))
			{
				var path = new List<Point3D> { p };
				while (!p.Equals(start)) { p = from[p]; path.Insert(0, p); }
				return path;
			}
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					Point3D n = new Point3D(p.X + dx, p.Y + dy, p.Z);
					if (from.ContainsKey(n)) continue;
					if (!n.Equals(end) && !world.PositionIsFree(n)) continue;
					if (n.X < 0 || n.Y < 0 || n.X >= world.Width || n.Y >= world.Height) continue;
					from[n] = p;
					queue.Enqueue(n);
				}
		}
		return null;
	}
}
