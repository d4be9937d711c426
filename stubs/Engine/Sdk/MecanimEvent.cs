// Stand-in for the Mecanim event plugin's event type; the game only holds it in EventContext.current.
public class MecanimEvent { }
