public delegate void EnchantTemplateCallback( EnchantTemplate template, int randValue );
